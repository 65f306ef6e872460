/*
 * Provides POST Fabrica/Scania/ScaImportaArquivoEnvcat/ImportaArquivoEnvcat. The request is passed
 * to the static ScaArquivoEnvcatService.ProcessaArquivoEnvcat, whose out parameter supplies the
 * file name sent back with status 200.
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
    [Route("Fabrica/Scania/ScaImportaArquivoEnvcat")]
    [ApiController]
    public class ScaArquivoEnvcatController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaImportaArquivoEnvcat";

        [AcceptVerbs("POST")]
        [Route("ImportaArquivoEnvcat")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaArquivoEnvcat(ScaArquivoEnvcatRequest filtro)
        {
            try
            {
                // This is a blocking call inside the try, so any failure while processing lands in
                // the catch below.
                ScaArquivoEnvcatService.ProcessaArquivoEnvcat(filtro, out string nomeArquivo);

                return Ok(nomeArquivo);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A missing status from the error mapper falls back to 500, and otherwise its
                // code, such as 412, is used as given.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
