/*
 * Exposes one POST endpoint that forwards the request body to the static
 * ScaArquivoEnvgatService.ProcessaArquivoEnvgat. That method fills an out string, which becomes
 * the 200 response body. Any exception is turned by ExceptionManager.RetornaMensagemDeErro into a
 * status code and body.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaImportaArquivoEnvgat")]
    [ApiController]
    public class ScaArquivoEnvgatController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaImportaArquivoEnvgat";

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaImportaArquivoEnvgat/ImportaArquivo.
        /// </summary>
        [HttpPost]
        [Route("ImportaArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaArquivoEnvgat([FromBody] ScaArquivoEnvgatRequest filtro)
        {
            try
            {
                ScaArquivoEnvgatService.ProcessaArquivoEnvgat(filtro, out var arquivo);
                return Ok(arquivo);
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // A mapped error without a StatusCode is answered with 500. Other codes, such as
                // 412, pass through as given.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
