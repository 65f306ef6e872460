/*
 * Groups the receptivo scheduling endpoints, each of which hands its input to a module and wraps
 * the module's answer in 200 OK. Every action catches any exception and returns the status code
 * and body produced by ExceptionManager.RetornaMensagemDeErro, defaulting to 500. Two module
 * fields live for one request and are shared by the actions that need them. The motivo action
 * calls a static module, and the contact-registration action builds its helper modules on each
 * call.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Oficina.GestaoPosVendas;
using MelveLin.Oficina.Modulo.GestaoPosVendas;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.CRM;

namespace MelveLin.Controllers.GestaoPosVendas
{
    [ApiController]
    [Route("GestaoPosVendas/Agendamento/Receptivo")]
    public class OficinaAgendamentoReceptivoController : ControllerBase
    {
        /// <summary>
        /// Used by ConsultaReceptivo, BotaoAjuda and RegistrarContatoTelefonico, and created with
        /// the controller, so it is a fresh instance per request.
        /// </summary>
        private readonly OficinaAgendamentoReceptivoModulo modulo = new OficinaAgendamentoReceptivoModulo();

        /// <summary>Busca os contatos de agendamento, mais detalhes e seus respectivos contatos</summary>
        /// <response code="200"> OK </response>
        /// <response code="412"> Ocorreram erros de validação </response>
        /// <response code="500"> Se ocorrer um erro no servidor </response>
        [Route("ConsultaReceptivo")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(ConsultaReceptivoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultaReceptivoResult> ConsultaReceptivo(ConsultaReceptivoRequest model)
        {
            try
            {
                // The action does no validation of its own, so the documented 412 can only arise
                // from an exception raised in the module and mapped in the catch below.
                return Ok(modulo.ConsultaReceptivo(model));
            }
            catch (Exception ex)
            {
                var r = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(r.StatusCode.GetValueOrDefault(500), r.Value);
            }
        }

        /// <summary>Busca o texto do boato ajuda do agendamento receptivo.</summary>
        /// <response code="200"> OK </response>
        /// <response code="500"> Se ocorrer um erro no servidor </response>
        [Route("BotaoAjuda")]
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> BotaoAjuda()
        {
            try
            {
                return Ok(modulo.BotaoAjuda());
            }
            catch (Exception ex)
            {
                var r = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(r.StatusCode.GetValueOrDefault(500), r.Value);
            }
        }

        /// <summary>Busca os dados da brirazo revisao do cliente</summary>
        /// <response code="200"> OK </response>
        /// <response code="500"> Se ocorrer um erro no servidor </response>
        [Route("BuscaBrirazoRevisao/{chassi}")]
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(BuscaBrirazoRevisaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscaBrirazoRevisaoResult> BuscaBrirazoRevisao(string chassi)
        {
            // Only AvisoTela is filled below, so every other property of this result keeps its
            // default value.
            BuscaBrirazoRevisaoResult r = new BuscaBrirazoRevisaoResult();
            try
            {
                // chassi comes from the route. If BuscaPeriodicos returned null, reading AvisoTela
                // would throw inside the try and take the same error path as any module failure.
                r.AvisoTela = ofiFichaPeriodicosModulo.BuscaPeriodicos(chassi).AvisoTela;
                return Ok(r);
            }
            catch (Exception ex)
            {
                var e = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(e.StatusCode.GetValueOrDefault(500), e.Value);
            }
        }
        /// <summary>
        /// Declared after the action that uses it, but field initializers run when the controller
        /// is constructed, before any action executes, so its position has no effect.
        /// </summary>
        private readonly MelveLin.Oficina.Modulo.OfiFichaPeriodicosModulo ofiFichaPeriodicosModulo = new MelveLin.Oficina.Modulo.OfiFichaPeriodicosModulo();
        /// <summary> Retorna o registro de motivo selecionado ou em questao</summary>
        /// <response code="200"> OK </response>
        /// <response code="500"> Se ocorrer um erro no servidor </response>
        [Route("SelRegistroMotivos")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        public ActionResult<SelRegistro> SelRegistroMotivos(SelRegsitroMotivosRequest request)
        {
            try
            {
                // Empresa, Revenda and Selecionados are copied from the request, while TipoMotivo
                // is always "L" on this route, so callers cannot ask for another motivo type.
                GerMotivoSelRegistroOfiParametro parametro = new GerMotivoSelRegistroOfiParametro() { Empresa = request.Empresa, Revenda = request.Revenda
                   , TipoMotivo = "L"
                   , Selecionados = request.Selecionados
                };
                // This is a static module call, so unlike the other actions no module instance is
                // created for it.
                return Ok(MelveLin.Geral.Modulo.GerMotivoModulo.SelRegistroMotivoGarantia(parametro));

            }
            catch (Exception ex)
            {
                var r = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(r.StatusCode.GetValueOrDefault(500), r.Value);
            }
        }


        [HttpPost]
        [Route("RegistrarContatoTelefonico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RegistrarContatoTelefonico(RegsitroContatoTelefonicoRequest request)
        {
            try
            {
                // The shared modulo does the registration and receives freshly built
                // CacParametroModulo, CacContatoModulo and CacProvidenciaModulo instances as
                // collaborators for this single call. The string it returns becomes the 200 body.
                return Ok(modulo.RegistrarContatoTelefonico(request, new CacParametroModulo(), new CacContatoModulo(), new CacProvidenciaModulo()));
            }
            catch (Exception ex)
            {
                var r = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(r.StatusCode.GetValueOrDefault(500), r.Value);
            }
        }
    }
}
