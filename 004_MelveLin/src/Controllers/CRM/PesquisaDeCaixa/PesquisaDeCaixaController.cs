/*
 * Exposes three POST endpoints for a cash-desk survey flow: pairing a device (marked
 * AllowAnonymous), fetching the full questionnaire for a device, and saving answers. Each action
 * passes its input to one of two module instances held in fields. It then logs the display URL,
 * the serialized input and the serialized result, and returns 200. Any exception is turned into a
 * status code and body by ExceptionManager, logged with its message in place of the result, and
 * returned.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils.FENLEMEXComponentes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;

namespace MelveLin.Controllers.CRM.PesquisaDeCaixa
{
    /// <summary>
    /// Controller responsável por gerenciar toda a comunicação com o front-end
    /// </summary>
    [Route("CRMPlus/PesquisaDeCaixa")]
    [ApiController]
    public class PesquisaDeCaixaController : ControllerBase
    {
        private const string rota = "CRMPlus/PesquisaDeCaixa";

        /// <summary>
        /// The modules are created with new() once per controller instance rather than injected,
        /// and each action uses only one of them.
        /// </summary>
        private readonly PesquisaDeCaixaModulo pesquisaDeCaixaModulo = new();
        private readonly CacMantemQuestionarioModulo mantemQuestionarioModulo = new();

        [ProducesResponseType(200, Type = typeof(ParearDispositivoResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [Route("ParearDispositivo"), AcceptVerbs("POST"), AllowAnonymous]
        public ActionResult<ParearDispositivoResponse> ParearDispositivo(ParearDispositivoRequest model)
        {
            try
            {
                var retorno = pesquisaDeCaixaModulo.ParearDispositivo(model);
                // Logging runs only after the module call succeeds. If serialization or logging
                // throws here, the catch still handles it and returns an error even though the
                // module call finished.
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(model), JsonConvert.SerializeObject(retorno), "", "log", false);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(model), e.Message, "", "log", false);
                // When the error result carries no status code, 500 is returned with the result's
                // Value as the body.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [Route("BuscaQuestionarioCompleto/{Dispositivo}"), AcceptVerbs("POST")]
        public ActionResult<TResultadoBuscaQuestionario> BuscaQuestionarioCompleto(string Dispositivo)
        {
            try
            {
                var retorno = pesquisaDeCaixaModulo.BuscaQuestionarioCompleto(Dispositivo);
                // The device id is logged as the raw route string, not JSON-serialized like the
                // other inputs.
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), Dispositivo, JsonConvert.SerializeObject(retorno), "", "log", false);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), Dispositivo, e.Message, "", "log", false);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [Route("ManterQuestionario"), AcceptVerbs("POST")]
        public ActionResult<bool> ManterQuestionario(DTO.Models.CRM.CacRespostaModel Resposta)
        {
            try
            {
                // Saving goes through the questionnaire module, not the survey module used by the
                // other two actions.
                var retorno = mantemQuestionarioModulo.ManterQuestionario(Resposta);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Resposta), JsonConvert.SerializeObject(retorno), "", "log", false);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Resposta), e.Message, "", "log", false);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
