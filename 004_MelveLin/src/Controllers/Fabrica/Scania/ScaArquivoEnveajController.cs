/*
 * Exposes POST Fabrica/Scania/ScaGeraArquivoEnveaj/ImportarArquivo. It hands the body-bound
 * ScaArquivoEnveajRequest to the static ScaArquivoEnveajService.ProcessaArquivoEnveaj and returns
 * the file name set through its out parameter as a 200 string.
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
    [Route("Fabrica/Scania/ScaGeraArquivoEnveaj")]
    [ApiController]
    public class ScaArquivoEnveajController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaGeraArquivoEnveaj";

        [AcceptVerbs("POST")]
        [Route("ImportarArquivo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportarArquivoEnveaj(ScaArquivoEnveajRequest filtro)
        {
            try
            {
                // This blocks until processing finishes, and if it throws, no file name is
                // returned.
                ScaArquivoEnveajService.ProcessaArquivoEnveaj(filtro, out string nomeArquivo);

                return Ok(nomeArquivo);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The response uses the status and body produced by ExceptionManager, with 500
                // when no status code is given.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
