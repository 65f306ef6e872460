/*
 * Returns vehicle invoicing records matching a filter read from the query string, at GET
 * Veiculos/ConsultasRelatorios/FaturamentoVeiculo. The single action asks FaturamentoVeiculoModulo
 * for the list. An empty result becomes a 404 with no body, and a non-empty one a 200 carrying the
 * list. Exceptions are mapped through ExceptionManager.RetornaMensagemDeErro, falling back to 500
 * when it gives no status.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos.ConsultasRelatorios
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;
    [Route("Veiculos/ConsultasRelatorios")]
    [ApiController]
    public class FaturamentoVeiculoController : ControllerBase
    {
        /// <summary>
        /// Created with the controller instance and never reassigned.
        /// </summary>
        private readonly FaturamentoVeiculoModulo moduloRelFaturamentoVeiculo = new FaturamentoVeiculoModulo();

        [HttpGet, MethodGroup("Catalogo.OutrasApis.Faturamento"), MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [Route("FaturamentoVeiculo")]
        [ProducesResponseType(200, Type = typeof(List<FaturamentoVeiculoModel>))]
        [ProducesResponseType(404, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FaturamentoVeiculoModel>> GetListaRegistrosFaturamentoVeiculo([FromQuery] FiltroRequest filtroRequest)
        {
            try
            {
                var lstResult = moduloRelFaturamentoVeiculo.ObterListaFaturamentoVeiculo(filtroRequest);

                // A query with no matches yields 404, not 200 with an empty array.
                if (lstResult.Count == 0)
                    return NotFound();

                return Ok(lstResult);

            }
            catch (Exception ex)
            {
                // Because of the alias inside the namespace, ExceptionManager here names the class
                // MelveLin.ExceptionManager.ExceptionManager, not its namespace.
                var exception = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }

        }

    }

}
