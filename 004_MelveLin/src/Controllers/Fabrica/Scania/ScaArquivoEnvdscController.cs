/*
 * Serves POST Fabrica/Scania/ScaImportaArquivoEnvdsc/ImportaArquivo. The body-bound
 * ScaArquivoEnvdscRequest is passed to the static ScaArquivoEnvdscService.ProcessaArquivoEnvdsc,
 * and the file name it sets through its out parameter is returned as a 200 response.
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
    [Route("Fabrica/Scania/ScaImportaArquivoEnvdsc")]
    [ApiController]
    public class ScaArquivoEnvdscController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaImportaArquivoEnvdsc";

        [AcceptVerbs("POST")]
        [Route("ImportaArquivo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaArquivoEnvdsc(ScaArquivoEnvdscRequest filtro)
        {
            try
            {
                // This runs synchronously, and the file name is reached only when the call returns
                // normally.
                ScaArquivoEnvdscService.ProcessaArquivoEnvdsc(filtro, out string nomeArquivo);

                return Ok(nomeArquivo);

            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The status comes from ExceptionManager's mapping of the exception, with 500 when
                // the mapping carries no code.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
