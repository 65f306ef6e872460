/*
 * Exposes two HTTP endpoints under api/ProxyOpenBanking, and each one hands its work to a single
 * ProxyOpenBankingModulo instance. The GET returns the module's client consent result. The POST
 * passes the bound account-creation model to the module and returns its result. Both catch any
 * exception and let ExceptionManager turn it into a status code and response body.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Financeiro.OpenBanking
{
    [Route("api/[controller]")]
    [ApiController]
    public class ProxyOpenBankingController : ControllerBase
    {
        /// <summary>
        /// The module is created with the controller, and ASP.NET Core builds a controller for each
        /// request, so each request gets its own module instance.
        /// </summary>
        private readonly ProxyOpenBankingModulo _modulo = new ProxyOpenBankingModulo();

        [AcceptVerbs("GET")]
        [Route("ConsentimentoProxy")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ConsentimentoProxy()
        {
            try
            {
                return Ok(_modulo.ConsentimentoCliente());
            }
            catch (Exception e)
            {
                var objectResultErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The error result may carry no status code; 500 is used in that case, so an
                // exception that ExceptionManager does not map still answers as a server error.
                return StatusCode(objectResultErro.StatusCode ?? 500, objectResultErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriacaoContaViaProxy")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CriacaoContaViaProxy(CriacaoContaProxyOpenBankingModel model)
        {
            try
            {
                return Ok(_modulo.CriacaoConta(model));
            }
            catch (Exception e)
            {
                var objectResultErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResultErro.StatusCode ?? 500, objectResultErro.Value);
            }
        }
    }
}
