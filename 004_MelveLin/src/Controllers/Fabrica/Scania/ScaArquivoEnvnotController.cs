/*
 * Exposes one POST endpoint that forwards the request body to the static
 * ScaArquivoEnvnotService.ProcessaArquivoEnvnot. That method fills an out string, which is
 * returned as the 200 body. Exceptions are mapped by ExceptionManager.RetornaMensagemDeErro into a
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
    [Route("Fabrica/Scania/ScaImportaArquivoEnvnot")]
    [ApiController]
    public class ScaArquivoEnvnotController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaImportaArquivoEnvnot";

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaImportaArquivoEnvnot/ImportaArquivo.
        /// </summary>
        [HttpPost]
        [Route("ImportaArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaArquivoEnvnot([FromBody] ScaArquivoEnvnotRequest filtro)
        {
            try
            {
                ScaArquivoEnvnotService.ProcessaArquivoEnvnot(filtro, out var arquivo);
                return Ok(arquivo);
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // A missing StatusCode means 500. The ProducesResponseType entries describe the
                // endpoint for documentation only.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
