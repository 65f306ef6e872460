/*
 * Offers one POST endpoint, Fabrica/Scania/ScaImportaArquivoCancbo/ImportaArquivoCancbo. It hands
 * the body-bound request to the static ScaArquivoCancboService.ProcessaArquivoCancbo and answers
 * 200 with the file name that method sets through its out parameter.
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
    [Route("Fabrica/Scania/ScaImportaArquivoCancbo")]
    [ApiController]
    public class ScaArquivoCancboController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaImportaArquivoCancbo";

        [AcceptVerbs("POST")]
        [Route("ImportaArquivoCancbo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaArquivoCancbo([FromBody] ScaArquivoCancboRequest filtro)
        {
            try
            {
                // The call is synchronous, and nomeArquivo is read only after it returns without
                // throwing, so a failed run never reports a name.
                ScaArquivoCancboService.ProcessaArquivoCancbo(filtro, out string nomeArquivo);
                
                return Ok(nomeArquivo);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Any exception is turned into a status and body by ExceptionManager, falling back
                // to 500 when no status is supplied.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
