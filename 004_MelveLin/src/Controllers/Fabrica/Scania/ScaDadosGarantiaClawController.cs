/*
 * Exposes one POST action that passes the request body to a warranty service's save method and
 * returns its string with 200. Any exception is mapped to a status code and body by the shared
 * exception manager.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route(ScaDadosGarantiaClawController.rota)]
    [ApiController]
    public class ScaDadosGarantiaClawController : ControllerBase
    {
        /// <summary>
        /// The service is created by a field initializer rather than injected, so each controller
        /// instance gets a fresh one.
        /// </summary>
        private readonly ScaDadosGarantiaClawService modulo = new ScaDadosGarantiaClawService();

        private const string rota = "Fabrica/Scania/ScaDadosGarantiaClaw";

        [HttpPost("SalvarDadosClaw")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvarDadosClaw(ScaDadosGarantiaClawRequest registro)
        {
            try
            {
                return Ok(modulo.SalvarDadosClaw(registro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null status from the manager falls back to 500.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
