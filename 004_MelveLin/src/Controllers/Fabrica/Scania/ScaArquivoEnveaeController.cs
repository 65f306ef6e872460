/*
 * Offers POST Fabrica/Scania/ScaImportaArquivoEnveae/ImportaArquivo. The request bound from the
 * body goes to the static ScaArquivoEnveaeService.ProcessaArquivoEnveae, and the file name it
 * reports through the out parameter is returned with status 200.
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
    [Route("Fabrica/Scania/ScaImportaArquivoEnveae")]
    [ApiController]
    public class ScaArquivoEnveaeController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaImportaArquivoEnveae";

        [AcceptVerbs("POST")]
        [Route("ImportaArquivo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaArquivoEnveae(ScaArquivoEnveaeRequest filtro)
        {
            try
            {
                // This is a synchronous call, and nomeArquivo is read only after it completes
                // without throwing.
                ScaArquivoEnveaeService.ProcessaArquivoEnveae(filtro, out string nomeArquivo);

                return Ok(nomeArquivo);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The exception is translated by ExceptionManager, and a null status code falls
                // back to 500 while erro.Value forms the body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
