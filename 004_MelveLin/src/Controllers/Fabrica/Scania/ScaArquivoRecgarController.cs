/*
 * Exposes one POST endpoint that calls GeraArquivo on a ScaArquivoRecgarService field with the
 * request body and returns the resulting string with status 200. Exceptions are mapped by
 * ExceptionManager.RetornaMensagemDeErro into a status code and body, with 500 as the default.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaGeraArquivoRecgar")]
    [ApiController]
    public class ScaArquivoRecgarController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaGeraArquivoRecgar";
        /// <summary>
        /// The controller is built per request, so this service instance lasts for one request
        /// only.
        /// </summary>
        private readonly ScaArquivoRecgarService service = new ScaArquivoRecgarService();

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaGeraArquivoRecgar/GeraArquivo.
        /// </summary>
        [HttpPost]
        [Route("GeraArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GeraArquivoRecgar([FromBody] ScaArquivoRecgarRequest filtro)
        {
            try
            {
                return Ok(service.GeraArquivo(filtro));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // 500 is used when the mapped error carries no StatusCode.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
