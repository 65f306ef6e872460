/*
 * Serves POST Fabrica/Scania/ScaImportaArquivoEnvatu/ImportaArquivo. It forwards the request,
 * bound from the body by ApiController, to the static
 * ScaArquivoEnvatuService.ProcessaArquivoEnvatu and returns the resulting file name as a 200
 * string.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using Microsoft.AspNetCore.Authorization;
using MelveLin.Infra.Atributos;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.ExceptionManager;
using Microsoft.Extensions.Configuration;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaImportaArquivoEnvatu")]
    [ApiController]
    public class ScaArquivoEnvatuController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaImportaArquivoEnvatu";

        [AcceptVerbs("POST")]
        [Route("ImportaArquivo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaArquivoEnvatu(ScaArquivoEnvatuRequest filtro)
        {
            try
            {
                // The out value is used only after a normal return, so an exception skips the Ok
                // response entirely.
                ScaArquivoEnvatuService.ProcessaArquivoEnvatu(filtro, out string nomeArquivo);

                return Ok(nomeArquivo);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The ExceptionManager result supplies both the status code, defaulting to 500
                // when null, and the response body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
