/*
 * Exposes two POST endpoints under Mobile/Maquinas, one synchronizing data sent by the caller and
 * one returning data for a period filter, each delegating to a MaquinaMobileModulo field. Both
 * write a request log through CNPUtils.GravaLogRequest with the full display URL and the
 * JSON-serialized parameters. The log then holds either the serialized result or the exception
 * message. Errors are mapped by ExceptionManager.RetornaMensagemDeErro to a status code, with 500
 * used when none is set.
 */
using MelveLin.DTO.Models.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;

namespace MelveLin.Controllers.Mobile
{
    [Route("Mobile/Maquinas")]
    [ApiController]
    public class MaquinaMobileController : ControllerBase
    {
        private readonly MaquinaMobileModulo maquinaMobileModulo = new MaquinaMobileModulo();

        [ProducesResponseType(200, Type = typeof(MaquinaMobileRetornoSincronizacaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost, Route("SincronizaDados")]
        public ActionResult<MaquinaMobileModel> SincronizaDados(MaquinaMobileSincronizacaoDadosModel parametros)
        {
            try
            {
                var retorno = maquinaMobileModulo.SincronizaDados(parametros);
                // The log is written before Ok is returned. If serializing the result or writing
                // the log throws, control moves to the catch block, which logs the request a
                // second time with that exception's message and returns an error status.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(retorno), "", "log");
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // On failure, the log records e.Message in place of a serialized response.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), e.Message, "", "log");
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(MaquinaMobileModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost, Route("Dados")]
        public ActionResult<MaquinaMobileModel> ObterDados(MaquinaMobilePeriodoFiltroModel parametros)
        {
            try
            {
                var retorno = maquinaMobileModulo.ObterDadosConsulta(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(retorno), "", "log");
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), e.Message, "", "log");
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
