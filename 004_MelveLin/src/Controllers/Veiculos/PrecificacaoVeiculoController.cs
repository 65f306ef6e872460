/*
 * Exposes two POST endpoints under Veiculos/Precificacao that pass the request body to a pricing
 * module and return its result with status 200. Any exception thrown inside either call is turned
 * by the exception manager into a status code and body, rather than escaping to the framework.
 */
using System;
using MelveLin.DTO;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/Precificacao")]
    [ApiController]
    public class PrecificacaoVeiculoController : ControllerBase
    {
        /// <summary>
        /// Built together with the controller, so each controller instance works with its own
        /// module object.
        /// </summary>
        private PrecificacaoVeiculoModulo modulo = new PrecificacaoVeiculoModulo();

        [HttpPost]
        [Route("VerificaPrecificacao")]
        [ProducesResponseType(200, Type = typeof(PrecificacaoRetornoModel))]
        [ProducesResponseType(412)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PrecificacaoRetornoModel> VerificaPrecificacao(VerificaPrecificacaoVeiculoModel request)
        {
            try
            {
                return Ok(modulo.VerificaPrecificacao(request));
            }
            catch (Exception ex)
            {
                // The manager chooses the status code and body; if StatusCode is null, the
                // response falls back to 500 and still carries the error body in Value.
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        [HttpPost]
        [Route("BuscaPrecificacaoVeiculo")]
        [ProducesResponseType(200, Type = typeof(PrecificacaoRetornoModel))]
        [ProducesResponseType(412)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PrecificacaoRetornoModel> BuscaPrecificacaoVeiculo(PrecificacaoVeiculoModel request)
        {
            try
            {
                return Ok(modulo.BuscaPrecificacaoVeiculo(request));
            }
            catch (Exception ex)
            {
                // Uses the same error mapping as VerificaPrecificacao, where a null status becomes
                // 500.
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }
    }
}
