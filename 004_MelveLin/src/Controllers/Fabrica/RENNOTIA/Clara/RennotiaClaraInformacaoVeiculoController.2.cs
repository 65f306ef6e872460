/*
 * Lists vehicles with their owners for the RENNOTIA Clara warranty flow, passing the filter to
 * _veiVeiculoModulo and returning its list with 200. Exceptions become the status and body from
 * ExceptionManager.RetornaMensagemDeErro, with 500 when no status is set.
 */
using MelveLin.Application.Fabrica.RENNOTIA.GarantiaClara;
using MelveLin.Controllers;
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Responses.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.RENNOTIA.Clara
{
    public partial class RennotiaClaraInformacaoVeiculoController
    {
        /// <summary>
        /// HttpPost with a template sets both the verb and the route segment.
        /// </summary>
        [HttpPost("ListarVeiculos")]
        [ProducesResponseType(typeof(List<RennotiaVeiculoProprietarioModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RennotiaVeiculoProprietarioModel>> ListarVeiculos(RennotiaVeiculoProprietarioFiltroModel filtro)
        {
            try
            {
                return Ok(_veiVeiculoModulo.ListarVeiculosProprietario(filtro));
            }
            catch (System.Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }
    }
}
