/*
 * Exposes one POST endpoint that builds a ScaArquivoEnvmodService and calls ProcessaArquivoEnvmod
 * with the request body. That call fills an out string, which is returned with status 200.
 * Exceptions, including any raised while creating the service, are mapped by
 * ExceptionManager.RetornaMensagemDeErro into a status code and body.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaArquivoEnvmod")]
    [ApiController]
    public class ScaArquivoEnvmodController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaArquivoEnvmod";

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaArquivoEnvmod/ImportaArquivo.
        /// </summary>
        [HttpPost]
        [Route("ImportaArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ProcessaArquivoEnvmod([FromBody] ScaArquivoEnvmodRequest filtro)
        {
            try
            {
                // A new service is created on every call, so no service instance is shared between
                // requests.
                var service = new ScaArquivoEnvmodService();
                service.ProcessaArquivoEnvmod(filtro, out var arquivo);
                return Ok(arquivo);
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // A null StatusCode becomes 500.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
