/*
 * Exposes a salesperson's schedule over HTTP: listing activities, listing the users whose
 * schedules can be seen for a company, dealership and user, querying schedules from a posted
 * filter, and checking for late delivery schedules. Each action passes its arguments straight to
 * one shared module instance and wraps the result in a 200 response. Failures are turned into
 * responses in two ways: the first three actions always answer 400 with a user-facing message,
 * while the late-delivery action lets the exception manager choose the status code.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Requests.CRM.Compartilhado;
using MelveLin.DTO.Results.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento.Agenda
{
    [Route("FluxoAtendimento/Agenda")]
    [ApiController]
    public class AgendaVendedorController : ControllerBase
    {

        /// <summary>
        /// ASP.NET Core normally builds a new controller for each request, so each request also
        /// gets its own module through this initializer.
        /// </summary>
        private readonly AgendaVendedorModulo agendaVendedorModulo = new AgendaVendedorModulo();

        [HttpGet("ObterAtividades")]
        public ActionResult<List<AgendaVendedorModel>> ObterAtividades()
        {
            try
            {
                // The list comes back in the 200 body exactly as the module returns it, with no
                // filtering or paging here.
                List<AgendaVendedorModel> atividades = agendaVendedorModulo.ObterAtividades();
                return Ok(atividades);
            }
            catch (Exception e)
            {
                // Any exception, whatever its cause, becomes a 400 whose body is the text from the
                // shared connection helper; the empty second argument is passed unchanged.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpGet("ObterUsuariosAgenda/{empresa}/{revenda}/{usuario}")]
        public ActionResult<AgendaUsuariosResponse> ObterUsuariosAgenda(int empresa, int revenda, int usuario)
        {
            try
            {
                // The three route segments are bound by name to empty, revenda and usuario, so a
                // segment that is not an integer fails binding before this code runs.
                AgendaUsuariosResponse listaUsuarios = agendaVendedorModulo.ObterUsuariosAgenda(empresa, revenda, usuario);
                return Ok(listaUsuarios);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpPost("ObterAgendasVendedor")]
        public ActionResult<List<AgendasVendedorResult>> ObterAgendasVendedor([FromBody] AgendasVendedorRequest Filtros)
        {
            try
            {
                // The filter body is forwarded together with a fixed true as the module's second
                // argument.
                var Atividades = agendaVendedorModulo.ObterAgendasVendedor(Filtros, true);
                return Ok(Atividades);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpPost("AgendaEntregaEmAtraso")]
        [ProducesResponseType(200, Type = typeof(AgendasEntregaEmAtrasoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AgendasEntregaEmAtrasoResult> AgendaEntregaEmAtraso([FromBody] AgendasEntregaEmAtrasoRequest Filtros)
        {
            try
            {
                var ret = agendaVendedorModulo.VendedorComAgendaEntregaEmAtraso(Filtros);
                return Ok(ret);
            }
            catch (Exception ex)
            {
                // This action uses the exception manager instead of the connection helper, so the
                // declared 412 and 500 responses can be returned.
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the manager sets no status code, the response falls back to 500 and still
                // carries the manager's value as its body.
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
        }
    }
}
