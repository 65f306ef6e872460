/*
 * Exposes one POST endpoint that passes the JSON request body to the static
 * ScaArquivoEnvescService.ImportarArquivo and returns the string it produces with status 200. Any
 * exception is mapped by ExceptionManager.RetornaMensagemDeErro into a status code and body, so a
 * failure reaches the caller as an HTTP response.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// With [ApiController], a body that fails binding or validation gets a 400 before the try
    /// block runs.
    /// </summary>
    [Route("Fabrica/Scania/ScaGeraArquivoEnvesc")]
    [ApiController]
    public class ScaArquivoEnvescController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaGeraArquivoEnvesc";

        [HttpPost]
        [Route("ImportarArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportarArquivoEnvesc([FromBody] ScaArquivoCoresBaseRequest filtro)
        {
            try
            {
                return Ok(ScaArquivoEnvescService.ImportarArquivo(filtro));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // If the mapped error has no StatusCode, 500 is sent.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
