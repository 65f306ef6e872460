/*
 * Runs the SCRM vehicle integration for a menu and a counter taken from the query string, since
 * this [ApiController] action has no route template for them. It returns the service result with
 * 200, or the mapped error status.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/IntegracaoScrm")]
    [ApiController]
    public class ScaIntegracaoScrmVeiculosController : ControllerBase
    {

        [HttpPost]
        [Route("ExecutaIntegracaoScrm")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExecutaIntegracaoScrmVeiculos(int menu, int contador)
        {
            try
            {
                // Built inside the try on every call, so a failure in the service constructor also
                // reaches the error mapping below.
                ScaIntegracaoScrmVeiculosService modulo = new ScaIntegracaoScrmVeiculosService();
                return Ok(modulo.ExecutaIntegracaoScrmVeiculos(menu, contador));
            }
            catch (Exception Ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                return StatusCode((int)(retorno.StatusCode == null ? 500 : retorno.StatusCode), retorno.Value);
            }
        }

        
    }
}
