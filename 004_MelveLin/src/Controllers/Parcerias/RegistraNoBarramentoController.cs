/*
 * Handles bus registration under "Barramento" through a help endpoint, a Bind and a Revoke. Each
 * action reads the request host, lowercases it, and passes true to RegistraNoBarramentoModulo when
 * the host contains "localhost" or "-dev". The module is then asked for its info, or handed the
 * BusConnectorModel to register or revoke. The module's return value goes back as the body
 * unchanged. Nothing is logged here, and exceptions go through ExceptionManager with 500 as the
 * fallback status.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Http;
using System;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Controllers.Parcerias
{
    [Route("Barramento")]
    [ApiController]
    public class RegistraNoBarramentoController : ControllerBase
    {
        [HttpGet("Ajuda")]
        [ProducesResponseType(typeof(object), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<object> BuscaAjuda()
        {
            try
            {
                // Host.ToString includes the port when one is present. Lowercasing makes the match
                // ignore case, so "LocalHost:5001" becomes "localhost:5001" and passes true.
                string host = ControllerContext.HttpContext.Request.Host.ToString().ToLower();
                // This is a substring test, not an exact match, so "-dev" anywhere in the host
                // turns the flag on.
                RegistraNoBarramentoModulo registraNoBarramentoModulo = new RegistraNoBarramentoModulo(host.Contains("localhost") || host.Contains("-dev"));

                return Ok(registraNoBarramentoModulo.GetIInfo());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Bind uses the same host rule as Revoke, so a registration and its revocation from the
        /// same host reach the module with the same flag.
        /// </summary>
        [HttpPost("Bind")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> Bind(BusConnectorModel requestModel)
        {
            try
            {
                string host = ControllerContext.HttpContext.Request.Host.ToString().ToLower();
                RegistraNoBarramentoModulo registraNoBarramentoModulo = new RegistraNoBarramentoModulo(host.Contains("localhost") || host.Contains("-dev"));

                return Ok(registraNoBarramentoModulo.SolicitaRegistro(requestModel));
            }
            catch (Exception ex)
            {
                // The status and body come from the mapped error, and 500 is used only when no
                // status code was set.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// The module's string result from RevogaRegistro is returned as the 200 body.
        /// </summary>
        [HttpPost("Revoke")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> Revoke(BusConnectorModel requestModel)
        {
            try
            {
                string host = ControllerContext.HttpContext.Request.Host.ToString().ToLower();
                RegistraNoBarramentoModulo registraNoBarramentoModulo = new RegistraNoBarramentoModulo(host.Contains("localhost") || host.Contains("-dev"));

                return Ok(registraNoBarramentoModulo.RevogaRegistro(requestModel));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }
    }
}
