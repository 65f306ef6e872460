/*
 * Exposes one POST endpoint that calls GeraArquivo on a ScaArquivoRecdsmService field and returns
 * its string result directly with status 200, with no out parameter. Exceptions are converted by
 * ExceptionManager.RetornaMensagemDeErro into the status code and body of the response.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaGeraArquivoRecdsm")]
    [ApiController]
    public class ScaArquivoRecdsmController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaGeraArquivoRecdsm";
        /// <summary>
        /// The field is initialized with each controller instance, which ASP.NET Core creates per
        /// request, so requests do not share this service.
        /// </summary>
        private readonly ScaArquivoRecdsmService modulo = new ScaArquivoRecdsmService();

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaGeraArquivoRecdsm/GeraArquivo.
        /// </summary>
        [HttpPost]
        [Route("GeraArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GeraArquivoRecdsm([FromBody] ScaArquivoRecdsmRequest filtro)
        {
            try
            {
                return Ok(modulo.GeraArquivo(filtro));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When no StatusCode is mapped, 500 is sent.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
