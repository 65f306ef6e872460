/*
 * Exposes one POST endpoint that passes the request body to the static
 * ScaArquivoEnvglaService.ProcessaArquivoEnvgla. That method fills an out string, and the endpoint
 * returns it with status 200. Exceptions are mapped by ExceptionManager.RetornaMensagemDeErro into
 * a status code and response body.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaImportaArquivoEnvgla")]
    [ApiController]
    public class ScaArquivoEnvglaController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaImportaArquivoEnvgla";

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaImportaArquivoEnvgla/ImportaArquivo.
        /// </summary>
        [HttpPost]
        [Route("ImportaArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaArquivoEnvgla([FromBody] ScaArquivoEnvglaRequest filtro)
        {
            try
            {
                ScaArquivoEnvglaService.ProcessaArquivoEnvgla(filtro, out var arquivo);
                return Ok(arquivo);
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Status falls back to 500 when the mapper gives none. The declared 412 and 500
                // only document the likely codes.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
