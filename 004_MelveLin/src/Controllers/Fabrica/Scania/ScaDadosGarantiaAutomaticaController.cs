/*
 * Exposes one POST action that passes the request body to a warranty service and returns that
 * service's string with 200. Any exception is turned into a status code and body by the shared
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
    /// <summary>
    /// The route comes from the private constant below, so the action is reached at
    /// Fabrica/Scania/ScaDadosGarantiaAutomatica/GeraRrAutomatica.
    /// </summary>
    [Route(ScaDadosGarantiaAutomaticaController.rota)]
    [ApiController]
    public class ScaDadosGarantiaAutomaticaController : ControllerBase
    {
        private readonly ScaDadosGarantiaAutomaticaService scaDadosGarantiaAutomaticaService = new ScaDadosGarantiaAutomaticaService();

        private const string rota = "Fabrica/Scania/ScaDadosGarantiaAutomatica";

        [HttpPost("GeraRrAutomatica")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GeraRrAutomatica(ScaDadosGarantiaAutomaticaRequest filtro)
        {
            try
            {
                return Ok(scaDadosGarantiaAutomaticaService.GeraRrAutomatica(filtro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the manager sets no status code, 500 is used, and the body is whatever
                // value it built.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
