/*
 * Exposes one POST endpoint that passes the request body to GeraArquivo on a
 * ScaArquivoRecnvsService field and returns its string with status 200.
 * ExceptionManager.RetornaMensagemDeErro maps exceptions to a status code and body, and 500 is
 * used if no code is given.
 */
using System;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaGeraArquivoRecnvs")]
    [ApiController]
    public class ScaArquivoRecnvsController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaGeraArquivoRecnvs";
        /// <summary>
        /// A new instance comes with each controller, and ASP.NET Core makes one controller per
        /// request.
        /// </summary>
        private readonly ScaArquivoRecnvsService modulo = new ScaArquivoRecnvsService();

        /// <summary>
        /// Full path is POST Fabrica/Scania/ScaGeraArquivoRecnvs/GeraArquivo.
        /// </summary>
        [HttpPost]
        [Route("GeraArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GeraArquivoRecnvs([FromBody] ScaArquivoRecnvsRequest filtro)
        {
            try
            {
                return Ok(modulo.GeraArquivo(filtro));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The declared 412 and 500 only document the endpoint; any code the mapper returns
                // is sent.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
