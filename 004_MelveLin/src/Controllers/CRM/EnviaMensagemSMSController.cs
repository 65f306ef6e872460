/*
 * Exposes two SMS endpoints under CRMPlus/EnviaMensagensSMS. A GET lists the contacts for an
 * empresa and revenda taken from the route, and a POST cancels sending for the entries in the
 * posted model. Both actions hand the work to the same EnviaMensagemSMSModulo field and wrap its
 * return value in a 200 response. Any exception becomes a status code and body built by
 * ExceptionManager.
 */
using System;
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM.SMS;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM
{
    [Route("CRMPlus/EnviaMensagensSMS")]
    [ApiController]
    public partial class EnviaMensagemSMSController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core by default creates a controller per request, so this module is created with
        /// it and is not shared between requests.
        /// </summary>
        private EnviaMensagemSMSModulo modulo = new EnviaMensagemSMSModulo();

        [AcceptVerbs("GET")]
        [Route("GetListaContatosEnviaSMS/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<EnviaMensagemSMSModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult<List<EnviaMensagemSMSModel>> GetListaContatosEnviaSMS(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.GetContatoEnviaMensagemSMS(empresa, revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the error result has no status code, 500 is used. For example, an error
                // mapped to 412 is returned as 412 with its message, while one whose code is null
                // goes out as 500.
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CancelarEnvioSMS")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult<string> CancelarEnvioSMS(EnviaSmsSelecionadosModel model)
        {
            try
            {
                return Ok(modulo.CancelarEnvioSMS(model));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }
    }
}
