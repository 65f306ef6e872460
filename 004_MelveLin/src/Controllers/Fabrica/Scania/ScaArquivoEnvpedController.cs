/*
 * Exposes one POST endpoint that binds the body as a ScaArquivoEnveadRequest and passes it to the
 * static ScaArquivoEnvpedService.ProcessaArquivoEnvped. That method fills an out string, which is
 * returned with status 200. Exceptions are mapped by ExceptionManager.RetornaMensagemDeErro into a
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
    [Route("Fabrica/Scania/ScaImportaArquivoEnvped")]
    [ApiController]
    public class ScaArquivoEnvpedController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaImportaArquivoEnvped";

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaImportaArquivoEnvped/ImportaArquivo.
        /// </summary>
        [HttpPost]
        [Route("ImportaArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaArquivoEnvped([FromBody] ScaArquivoEnveadRequest filtro)
        {
            try
            {
                ScaArquivoEnvpedService.ProcessaArquivoEnvped(filtro, out var arquivo);
                return Ok(arquivo);
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Falls back to 500 when the mapped error has no StatusCode.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
