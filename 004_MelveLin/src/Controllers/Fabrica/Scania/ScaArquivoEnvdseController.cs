/*
 * Exposes POST Fabrica/Scania/ScaGeraArquivoEnvdse/ImportarArquivo. It calls the static
 * ScaArquivoEnvdseService.ProcessaArquivoEnvdse with the body-bound request and replies 200 with
 * the file name that method writes to its out parameter.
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
    [Route("Fabrica/Scania/ScaGeraArquivoEnvdse")]
    [ApiController]
    public class ScaArquivoEnvdseController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaGeraArquivoEnvdse";

        [AcceptVerbs("POST")]
        [Route("ImportarArquivo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportarArquivoEnvdse(ScaArquivoEnvdseRequest filtro)
        {
            try
            {
                // Any exception thrown during processing bypasses the Ok response and is handled
                // in the catch block.
                ScaArquivoEnvdseService.ProcessaArquivoEnvdse(filtro, out string nomeArquivo);

                return Ok(nomeArquivo);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // ExceptionManager decides the status and body for the failure, defaulting to 500
                // when it returns no status code.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
