/*
 * Exposes endpoints under Oficina/Cadastros/CicloVida/Agendamento for scheduling in the customer
 * life cycle. They load and save a user's filters, list the schedules, and save a schedule
 * configuration. Each action forwards its arguments to one CicloVidaModulo created with the
 * controller and returns the module's result with 200. Every caught exception goes through
 * ExceptionManager, whose mapped status is used, falling back to 500 when it sets none.
 */
using System;
using System.Collections.Generic;
using MelveLin.
Application.
Oficina.Modulo
;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    /// <summary>
    /// Retorno do ciclo de vida do cliente.
    /// </summary>
    [Route("Oficina/Cadastros/CicloVida/Agendamento")]
    [ApiController]
    public class OfiCicloVidaAgendamentoController : Controller
    {
        /// <summary>
        /// Created with the controller and shared by all four actions. No action keeps state of its
        /// own.
        /// </summary>
        private readonly CicloVidaModulo agendamentoCicloVidaModulo = new();

        /// <summary>
        /// Loads the filter model for the empresa, revenda and usuario given in the route.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(OfiCicloVidaFiltroAgendamentoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet("ObterFiltros/{empresa}/{revenda}/{usuario}")]
        public  ActionResult<OfiCicloVidaFiltroAgendamentoModel> ObterFiltros(int empresa, int revenda, int usuario)
        {
            try
            {
                return Ok(agendamentoCicloVidaModulo.ObterFiltros(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var errosTratados = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errosTratados.StatusCode ?? 500, errosTratados.Value);
            }
        }

        /// <summary>
        /// Returns the boolean reported by the module's GravaFiltros for the posted filter model.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        [Route("GravarFiltros")]
        public  ActionResult<bool> GravarFiltros(OfiCicloVidaFiltroAgendamentoModel filtro)
        {
            try
            {
                return Ok(agendamentoCicloVidaModulo.GravaFiltros(filtro));
            }
            catch (Exception ex)
            {
                var errosTratados = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errosTratados.StatusCode ?? 500, errosTratados.Value);
            }
        }

        /// <summary>
        /// Takes no parameters, so which schedules are returned is left entirely to
        /// ObterAgendamentos.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Consultar")]
        [ProducesResponseType(200, Type = typeof(List<AgendamentoOfiCicloVidaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public  ActionResult<List<AgendamentoOfiCicloVidaModel>> ConsultaAgendamentosAtendimento()
        {
            try
            {
                return Ok(agendamentoCicloVidaModulo.ObterAgendamentos());
            }
            catch (Exception ex)
            {
                var errosTratados = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errosTratados.StatusCode ?? 500, errosTratados.Value);
            }
        }

        /// <summary>
        /// forcarAlteracaoDoMetodo defaults to false when the client omits it and is passed
        /// unchanged to the module. A 208 carrying a BeltaroDialogConfirmationModel is declared for
        /// this action. In this method, any status other than 200 can only come from the status
        /// that ExceptionManager maps from a caught exception.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("Gravar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public  ActionResult<string> GravaConfiguracaoAgendamento(AgendamentoOfiCicloVidaModel parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            try
            {
                return Ok(agendamentoCicloVidaModulo.GravaConfiguracaoAgendamento(parametrosAgendamento, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                var errosTratados = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errosTratados.StatusCode ?? 500, errosTratados.Value);
            }
        }
    }
}
