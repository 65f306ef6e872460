/*
 * Serves three Movisis integration endpoints: reading the API parameters, updating them, and
 * sending invoice data. Each one creates a new MovisisModulo per request and writes a log entry
 * with CNPUtils.GravaLogRequest on both success and failure. That entry holds the display URL, the
 * serialized input, and either the module result or the exception message, all in the "log"
 * folder. Errors are mapped by ExceptionManager, and 500 is used when the mapped result has no
 * status code.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Parcerias
{
    [Route("Parcerias/Movisis")]
    [ApiController]
    public class MovisisController : ControllerBase
    {
        [HttpGet]
        [Route("ObterDadosAPI")]
        [ProducesResponseType(typeof(ParametrosAPIMovisisModel), StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status204NoContent)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ParametrosAPIMovisisModel> ObterDadosAPI()
        {
            try
            {
                // The module is built with false and called with a null argument. Its result is
                // serialized for the log and then returned unchanged as the body.
                RetornoAPIMovisisModel retorno = new MovisisModulo(false).ObterDadosAPI(null);

                // The request slot is null because this GET has no body. The log is written only
                // after the module call returns, so a success entry means the read completed.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), null, JsonConvert.SerializeObject(retorno), "", pasta: "log", false);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The log keeps the raw ex.Message, while the client gets whatever body
                // ExceptionManager built, so the two texts can differ.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), null, ex.Message, "", pasta: "log", false);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        [HttpPost]
        [Route("AtualizaDadosAPI")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> AtualizaDadosAPI(ParametrosAPIMovisisModel parametros)
        {
            try
            {
                // The string the module returns is both the log's response text and the body sent
                // back.
                string retorno = new MovisisModulo(false).AtualizaDadosAPI(parametros, null);

                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(parametros), retorno, "", pasta: "log", false);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The input is serialized again here, so a failed update still records what was
                // sent.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(parametros), ex.Message, "", pasta: "log", false);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        [HttpPost]
        [Route("EnviaDadosNotaFiscal")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> EnviaDadosNotaFiscal(ParametrosEnviaDadosMovisisModel parametros)
        {
            try
            {
                // Unlike the other two endpoints, this module is constructed with true.
                string retorno = new MovisisModulo(true).EnviaDadosNotaFiscal(parametros);

                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(parametros), retorno, "", pasta: "log", false);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(parametros), ex.Message, "", pasta: "log", false);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }
    }
}
