/*
 * Exposes one POST endpoint that sends the request body to the static
 * ScaArquivoEnvnatService.ProcessaArquivoEnvnat. That method fills an out string, which is
 * returned with status 200. ExceptionManager.RetornaMensagemDeErro converts any exception into the
 * status code and body of the response.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaImportaArquivoEnvnat")]
    [ApiController]
    public class ScaArquivoEnvnatController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaImportaArquivoEnvnat";

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaImportaArquivoEnvnat/ImportaArquivo.
        /// </summary>
        [HttpPost]
        [Route("ImportaArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaArquivoEnvnat([FromBody] ScaArquivoEnvnatRequest filtro)
        {
            try
            {
                ScaArquivoEnvnatService.ProcessaArquivoEnvnat(filtro, out var arquivo);
                return Ok(arquivo);
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Without a StatusCode on the mapped error, the response is 500. Otherwise the
                // mapped code is sent unchanged.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
