/*
 * Provides one POST endpoint that passes the posted filter model to VeiHistoricoReservaModulo and
 * returns its list of reservation log entries as 200.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.ConsultasRelatorios
{
    [Route("Veiculos/ConsultasRelatorios")]
    [ApiController]
    public class VeiHistoricoReservaController : ControllerBase
    {
        #region PROPERTYS

        VeiHistoricoReservaModulo veiHistoricoReservaModulo = new VeiHistoricoReservaModulo();

        #endregion

        /// <summary>
        /// Consulta o histórico de reservas de veículos
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("ConsultaLogReservaVeiculo")]
        [ProducesResponseType(200, Type = typeof(List<RetornoConsultaLogReservaVeiculoModel>))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoConsultaLogReservaVeiculoModel>> ConsultaLogReservaVeiculo(ConsultaLogReservaVeiculoModel model)
        {
            try
            {
                // The module is a field created with the controller, so each request queries
                // through a fresh instance.
                return Ok(veiHistoricoReservaModulo.ObterListaVeiHistoricoReserva(model));
            }
            catch (System.Exception e)
            {
                var validations = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The status comes from ExceptionManager's mapping of the exception, and a null
                // status becomes 500. The 412 declared above can only arise from that mapping.
                return StatusCode(validations.StatusCode ?? 500, validations.Value);
            }
        }
    }
}
