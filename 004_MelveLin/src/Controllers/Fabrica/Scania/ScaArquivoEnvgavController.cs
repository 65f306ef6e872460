/*
 * Exposes one POST endpoint that gives the request body to the static
 * ScaArquivoEnvgavService.ProcessaArquivoEnvgav. That method fills an out string, which is
 * returned with status 200. Exceptions go through ExceptionManager.RetornaMensagemDeErro, which
 * supplies the status code and body of the error response.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaArquivoEnvgav")]
    [ApiController]
    public class ScaArquivoEnvgavController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaArquivoEnvgav";

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaArquivoEnvgav/ImportaArquivo. Unlike most routes
        /// here, the class route has no "Importa" in it.
        /// </summary>
        [HttpPost]
        [Route("ImportaArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ProcessaArquivoEnvgav([FromBody] ScaArquivoEnvgavRequest filtro)
        {
            try
            {
                ScaArquivoEnvgavService.ProcessaArquivoEnvgav(filtro, out var arquivo);
                return Ok(arquivo);
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // If StatusCode is null, 500 is used.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
