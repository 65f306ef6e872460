/*
 * Exposes two GET endpoints that each take an integration id from the query string and return a
 * string produced by one ConectorMercadoLivreModulo, created with the controller instance. Any
 * exception is caught and turned into a status code and body by
 * ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.Application.Ecommerce;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Ecommerce
{
    [Route("Ecommerce/MercadoLivre")]
    [ApiController]
    public class MercadoLivreController : ControllerBase
    {
        const string rota = "Ecommerce/MercadoLivre";

        /// <summary>
        /// Built in the field initializer, so every controller instance gets its own connector and
        /// no setup call is needed before either action runs.
        /// </summary>
        private readonly ConectorMercadoLivreModulo conectorMercadoLivreModulo = new ConectorMercadoLivreModulo();

        [HttpGet]
        [Route("GetUrlRedirect")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GetUrlRedirect([FromQuery] int idIntegracao)
        {
            try
            {
                return Ok(conectorMercadoLivreModulo.GetUrlRedirect(idIntegracao));
            }
            catch (Exception exception)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // When the error mapping carries no status code, the response falls back to 500;
                // the mapped Value becomes the body in either case.
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }
        }

        [HttpGet]
        [Route("GetUrlAuth")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GetUrlAuth([FromQuery] int idIntegracao)
        {
            try
            {
                // Same flow as GetUrlRedirect with the same idIntegracao; only the connector
                // method differs.
                return Ok(conectorMercadoLivreModulo.GetUrlAuth(idIntegracao));
            }
            catch (Exception exception)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }

        }
    }
}
