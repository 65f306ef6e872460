/*
 * Exposes one POST endpoint that hands the request body to the static
 * ScaArquivoEnvgacService.ProcessaArquivoEnvgac. That method fills an out string, which is
 * returned with status 200. Exceptions are mapped by ExceptionManager.RetornaMensagemDeErro into
 * the status code and body of the response.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaImportaArquivoEnvgac")]
    [ApiController]
    public class ScaArquivoEnvgacController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaImportaArquivoEnvgac";


        /// <summary>
        /// Class and action routes combine into POST
        /// Fabrica/Scania/ScaImportaArquivoEnvgac/ImportaArquivo.
        /// </summary>
        [HttpPost]
        [Route("ImportaArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaArquivoEnvgac([FromBody] ScaArquivoEnvgacRequest filtro)
        {
            try
            {
                ScaArquivoEnvgacService.ProcessaArquivoEnvgac(filtro, out var arquivo);
                return Ok(arquivo);
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // A null StatusCode falls back to 500. The ProducesResponseType list only
                // documents 200, 412 and 500 and does not limit what is sent.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
