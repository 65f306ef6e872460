/*
 * Exposes two POST endpoints under FluxoAtendimento/ContatoNaoRealizado. SelecionarMotivo returns
 * the list GerMotivoModulo selects for a filter, and Registrar hands a model to
 * ContatoNaoRealizadoModulo and answers with a fixed message. The two actions report failures in
 * different ways, so a caller must handle both a 400 text body and whatever status
 * ExceptionManager chooses.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Filters;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/ContatoNaoRealizado")]
    [ApiController]
    public class ContatoNaoRealizadoController : ControllerBase
    {
        [HttpPost]
        [Route("SelecionarMotivo")]
        [SwaggerRequestExample(typeof(SelecionarGerMotivoNaoAtendimentoModel), typeof(SelecionarGerMotivoNaoAtendimentoModelExample))]
        public ActionResult<List<GerMotivoNaoAtendimentoModel>> SelecionarMotivo(
            SelecionarGerMotivoNaoAtendimentoModel Filtro)
        {
            try
            {
                return Ok(new GerMotivoModulo().SelecionarMotivoNaoAtendimento(Filtro));
            }
            catch (Exception ex)
            {
                // Unlike Registrar, a failure here becomes a 400 whose body is the message
                // returned by RetornaMensagemUsuario on the Conexao instance, not a status chosen
                // by ExceptionManager.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        /// <summary>
        /// Documents 412 besides 200 and 500, but the status actually sent on failure is whatever
        /// ExceptionManager assigns, with 500 when it assigns none.
        /// </summary>
        [HttpPost]
        [Route("Registrar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [SwaggerRequestExample(typeof(ContatoNaoRealizadoModel), typeof(ContatoNaoRealizadoModelExample))]
        public ActionResult<string> Registrar(ContatoNaoRealizadoModel Filtro)
        {
            try
            {
                new ContatoNaoRealizadoModulo().Registrar(Filtro);

                // This fixed text is returned only after Registrar completes without throwing;
                // nothing from the stored record is echoed back.
                return Ok("Contato não realizado registrado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
    }
}
