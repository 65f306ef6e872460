/*
 * Two anonymous test endpoints. One validates a route token through the shared
 * InfoAplicacaoModulo.Instancia and answers an empty 200 when no exception occurs. The other
 * returns the integrator test result from the controller's infoAplicacaoModulo.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.SisLog.Modulo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace MelveLin.Controllers.Geral
{
    public partial class InfoAplicacaoController
    {
        [AllowAnonymous]
        [HttpPost("Teste/ValidaPropriedade/{token}")]
        public ActionResult ValidaPropriedade(string token)
        {
            try
            {
                InfoAplicacaoModulo.Instancia.VerificaPropriedade(token);

                return Ok();
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault with HttpStatusCode.InternalServerError yields 500 when the
                // mapped result has no status.
                return StatusCode(retorno.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), retorno.Value);
            }
        }
        
        [AllowAnonymous]
        [HttpGetBeltaro("TestaIntegrador")]
        public ActionResult<string> TestaIntegrador()
        {
            // There is no try/catch here, so any exception from TestaIntegrador leaves the action
            // without being mapped to a status.
            return Ok(infoAplicacaoModulo.TestaIntegrador());
        }
    }
}
