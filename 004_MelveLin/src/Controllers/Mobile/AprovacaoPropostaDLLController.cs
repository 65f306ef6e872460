/*
 * Exposes two POST endpoints under the AprovacaoProposta route, each passing its request body
 * straight to one method of a module object held by the controller and returning the module's
 * result with status 200. Neither action validates or reshapes data itself. Any exception from the
 * module is turned into a status code and body by ExceptionManager.RetornaMensagemDeErro, and 500
 * is used when that result carries no code.
 */
using System;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Mobile
{
    [Route("AprovacaoProposta")]
    [ApiController]
    public class AprovacaoPropostaDLLController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request normally gets
        /// a fresh module instance from this initializer.
        /// </summary>
        AprovacaoPropostaDLLModulo aprovacaoPropostaDLLModulo = new AprovacaoPropostaDLLModulo();

        [MethodGroup("Catalogo.Veiculos.GestaoShowRoom")]
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [HttpPost("CarregarPropostas")]
        [ProducesResponseType(typeof(CarregarPropostasResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<CarregarPropostasResponse> CarregarPropostas(CarregarPropostasRequest request)
        {
            try
            {
                // Whatever the module returns, including null, is sent as the 200 body.
                return Ok(aprovacaoPropostaDLLModulo.CarregarPropostas(request));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // A null StatusCode falls back to 500, so every caught exception still ends in an
                // error status with the manager's Value as the body.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [MethodGroup("Catalogo.Veiculos.GestaoShowRoom")]
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [HttpPost("AprovarRejeitarProposta")]
        [ProducesResponseType(typeof(AprovarRejeitarPropostaResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<AprovarRejeitarPropostaResponse> AprovarRejeitarProposta(AprovarRejeitarPropostaRequest request)
        {
            try
            {
                // Follows the same pattern as CarregarPropostas: the module result goes out as 200
                // and exceptions go through the catch below.
                return Ok(aprovacaoPropostaDLLModulo.AprovarRejeitarProposta(request));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
