/*
 * Exposes one POST endpoint that calls GeraArquivo on a ScaArquivoRecpenService field with the
 * request body and returns the string result with status 200. Exceptions are mapped by
 * ExceptionManager.RetornaMensagemDeErro into the status code and body of the error response.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaGeraArquivoRecpen")]
    [ApiController]
    public class ScaArquivoRecpenController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaGeraArquivoRecpen";
        /// <summary>
        /// Since the controller is created per request, this service is not shared across requests.
        /// </summary>
        private readonly ScaArquivoRecpenService modulo = new ScaArquivoRecpenService();

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaGeraArquivoRecpen/GeraArquivo.
        /// </summary>
        [HttpPost]
        [Route("GeraArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GeraArquivoRecpen([FromBody] ScaArquivoRecpenRequest filtro)
        {
            try
            {
                return Ok(modulo.GeraArquivo(filtro));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // A null StatusCode on the mapped error falls back to 500.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
