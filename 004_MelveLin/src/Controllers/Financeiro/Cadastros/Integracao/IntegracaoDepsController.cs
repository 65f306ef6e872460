/*
 * Exposes two HTTP actions under the fixed IntegracaoDeps route prefix, and both forward to one
 * GerIntegraDepsModulo instance. A GET reads parameters for an empresa and revenda taken from the
 * URL, and a POST passes a body model to an asynchronous credit-analysis call. Both actions turn
 * any exception into a status code and body through ExceptionManager, falling back to 500 when the
 * mapping carries no status.
 */
using MelveLin.DTO.Models.Financeiro.Integracao.Deps;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace MelveLin.Controllers.Financeiro.Cadastros.Integracao
{
    [Route("IntegracaoDeps")]
    [ApiController]
    public class IntegracaoDepsController : ControllerBase
    {
        /// <summary>
        /// The module is created with new, not injected. ASP.NET Core builds a controller for each
        /// request by default, so each request gets its own module.
        /// </summary>
        private readonly GerIntegraDepsModulo modulo = new GerIntegraDepsModulo();

        [AcceptVerbs("GET")]
        [Route("ObterParametrosDeps/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(FinDepsParametrosModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinDepsParametrosModel> ObterParametrosDeps(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.ObterParametrosDeps(empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ConsultarAnaliseCreditoDeps")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult<string>> ConsultarAnaliseCreditoDeps(FinDepsConsultaAnaliseCreditoRequestModel model)
        {
            try
            {
                // Awaiting here makes a fault in the returned task surface inside this try, so the
                // catch below maps it the same way as a synchronous error.
                var response = await modulo.ConsultarAnaliseCreditoDepsAsync(model);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
    }
}
