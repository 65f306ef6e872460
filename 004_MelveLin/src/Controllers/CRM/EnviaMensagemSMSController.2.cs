/*
 * Accepts a selection of SMS messages in the request body, hands it to the controller's modulo and
 * returns the module's list of strings with status 200.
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
    public partial class EnviaMensagemSMSController
    {
        /// <summary>
        /// Returns a list of strings from the module, one per message result, rather than failing
        /// the whole batch on the first problem.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("EnviarSMS")]
        [ProducesResponseType(typeof(List<string>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult<List<string>> EnviarSMS(EnviaSmsSelecionadosModel model)
        {
            try
            {
                return Ok(modulo.EnviarSMS(model));
            }
            catch (Exception ex)
            {
                // The shared exception manager converts module exceptions. Its status code is
                // used, or 500 when it has none, so the declared 412 or 503 reach the caller only
                // when the manager sets them.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }
    }
}
