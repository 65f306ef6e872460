/*
 * Exposes POST Fabrica/Scania/ScaGeraArquivoEnvarp/ImportarArquivo. The body-bound
 * ScaArquivoEnvarpRequest goes to the static ScaArquivoEnvarpService.ProcessaArquivoEnvarp, and
 * the file name it writes to its out parameter is returned with status 200.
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
    [Route("Fabrica/Scania/ScaGeraArquivoEnvarp")]
    [ApiController]
    public class ScaArquivoEnvarpController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaGeraArquivoEnvarp";

        [AcceptVerbs("POST")]
        [Route("ImportarArquivo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportarArquivoEnvarp(ScaArquivoEnvarpRequest filtro)
        {
            try
            {
                // This runs synchronously, and the name is returned only when processing completes
                // without an exception.
                ScaArquivoEnvarpService.ProcessaArquivoEnvarp(filtro, out string nomeArquivo);

                return Ok(nomeArquivo);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Errors become the status chosen by ExceptionManager, or 500 if it sets none,
                // with its Value as the body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
