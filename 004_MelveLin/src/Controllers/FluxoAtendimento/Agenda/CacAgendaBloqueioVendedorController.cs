/*
 * Manages blocks on salesperson schedules: checking whether a schedule is blocked, unblocking it,
 * listing blocked schedules for a salesperson or a user, recording justifications, listing
 * justified schedules and unblocking them, plus a lookup of block reasons. Every action except the
 * reason lookup forwards its request to one module instance held by the controller. The reason
 * lookup builds a general reason module on each call. The three oldest actions return 400 with a
 * user message on any error. The other actions hand the exception to the exception manager, which
 * picks the status code and defaults to 500.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento.Agenda
{
    [Route("FluxoAtendimento/CacAgendaBloqueioVendedor")]
    [ApiController]
    public class CacAgendaBloqueioVendedorController : ControllerBase
    {
        /// <summary>
        /// The module is created as the controller is constructed and is never swapped out, so all
        /// actions in one request share this instance.
        /// </summary>
        private readonly CacAgendaBloqueioVendedorModulo agendaBloqueioVendedor = new CacAgendaBloqueioVendedorModulo();

        [HttpPost("VerificarAgendaBloqueioVendedor")]
        public ActionResult<bool> VerificarAgendaBloqueioVendedor([FromBody] VerificarAgendaBloqueoVendedorModelRQ request)
        {
            try
            {
                // The boolean from the module goes out unchanged as the 200 body.
                bool VerificarAgendaBloqueio = agendaBloqueioVendedor.VerificarAgendaBloqueioVendedor(request);
                return Ok(VerificarAgendaBloqueio);
            }
            catch (Exception e)
            {
                // All exceptions map to 400 here, whatever their cause; the text comes from the
                // connection helper with an empty second argument.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpPost("DesbloquearAgendaVendedor")]
        public ActionResult DesbloquearAgendaVendedor([FromBody] DesbloqueioAgendaVendedorModelRQ request)
        {
            try
            {
                // The module call returns nothing, so success is an empty 200, and a failure is
                // known only from the exception path.
                agendaBloqueioVendedor.DesbloquearAgendaVendedor(request);
                return Ok();
            }
            catch (Exception exception)
            {
                // This matches the other early actions: a 400 with the helper's message, never a
                // 500.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(exception, ""));
            }
        }

        [HttpPost("ObterAgendasBloqueadasVendedor")]
        public ActionResult<List<ObterAgendasBloqueadasVendedorModelRS>> ObterAgendasBloqueadasVendedor([FromBody] ObterAgendasBloqueadasVendedorModelRQ request)
        {
            try
            {
                List<ObterAgendasBloqueadasVendedorModelRS> agendasBloqueadas = agendaBloqueioVendedor.ObterAgendasBloqueadasVendedor(request);
                return Ok(agendasBloqueadas);
            } catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        /// <summary>
        /// The route segment name "SelecionarMotivoBloqueiAgenda" is part of the public URL, so
        /// clients depend on it as written.
        /// </summary>
        [HttpGet("SelecionarMotivoBloqueiAgenda/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.Geral.GerMotivoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.Geral.GerMotivoModel>> SelecionarMotivoBloqueiAgenda(int empresa, int revenda)
        {
            try
            {
                // Reasons come from a general module built on each call rather than from the
                // shared field, and it is always passed "0", true and false after the company and
                // dealership.
                var motivos = new MelveLin.Geral.Modulo.GerMotivoModulo().SelecionarMotivo(empresa, revenda, "0", true, false);
                return Ok(motivos);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The manager's status code is used when set; otherwise the value goes out as a
                // 500.
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpPost("UsuarioComAgendaBloqueada")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> UsuarioComAgendaBloqueada([FromBody] DTO.Requests.CRM.AgendasBloqueadasUsuarioRequest request)
        {
            try
            {
                // The same request type is used by ObterAgendasBloqueadasUsuario, so this action
                // and that one can be called with the same body to get the yes-or-no answer and
                // then the matching list.
                var agendas = agendaBloqueioVendedor.UsuarioComAgendaBloqueada(request);
                return Ok(agendas);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpPost("ObterAgendasBloqueadasUsuario")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Results.CRM.AgendasBloqueadasUsuarioResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Results.CRM.AgendasBloqueadasUsuarioResult>> ObterAgendasBloqueadasUsuario([FromBody] DTO.Requests.CRM.AgendasBloqueadasUsuarioRequest request)
        {
            try
            {
                // The list the module returns is sent in the 200 body without any change.
                var Atividades = agendaBloqueioVendedor.ObterAgendasBloqueadasUsuario(request);
                return Ok(Atividades);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        /// <summary>
        /// This is mapped to PUT rather than POST, and the module's string result is returned as
        /// the 200 body.
        /// </summary>
        [HttpPut("JustificarAgendasBloqueadasUsuario")]
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> JustificarAgendasBloqueadasUsuario([FromBody] DTO.Requests.CRM.JustificarAgendasBloqueadasUsuarioRequest request)
        {
            try
            {
                // Whatever text the module returns is passed on to the caller unchanged.
                var response = agendaBloqueioVendedor.JustificarAgendasBloqueadasUsuario(request);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        [HttpPost("ObterAgendasJustificadas")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Results.CRM.ObterAgendasJustificadasResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Results.CRM.ObterAgendasJustificadasResult>> ObterAgendasJustificadas([FromBody] DTO.Requests.CRM.ObterAgendasJustificadasRequest request)
        {
            try
            {
                // Justified schedules are returned as the module lists them; no filtering happens
                // in the controller.
                var agendas = agendaBloqueioVendedor.ObterAgendasJustificadas(request);
                return Ok(agendas);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }

        /// <summary>
        /// Like the justification action, this is a PUT whose module result is returned as a string
        /// body.
        /// </summary>
        [HttpPut("DesbloquearAgendasJustificadas")]
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DesbloquearAgendasJustificadas([FromBody] DTO.Requests.CRM.DesbloquearAgendasJustificadasRequest request)
        {
            try
            {
                // Unblocking is done entirely in the module; the controller adds no checks of its
                // own before or after the call.
                var response = agendaBloqueioVendedor.DesbloquearAgendasJustificadas(request);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A failure gives the manager's status code, or 500 when none is set, with the
                // manager's value as the body.
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }
    }
}
