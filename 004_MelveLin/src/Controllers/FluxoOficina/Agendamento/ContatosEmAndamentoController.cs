/*
 * Hands requests to modules through two POST actions. Cancellation goes through the
 * AtendimentoModulo field, inside the usual try/catch that maps exceptions to a status.
 * Confirmation goes through a fresh OfiAtendimentoModulo and has no try/catch of its own.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.FluxoOficina.Agendamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;

using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoOficina.Agendamento
{
    /// <summary>
    /// Unlike the other controllers, this one derives from MelveLinControllerBase rather than
    /// ControllerBase.
    /// </summary>
    [Route("FluxoOficina/Agendamento/ContatosEmAndamento")]
    [ApiController]
    public class ContatosEmAndamentoController : MelveLinControllerBase<ContatosEmAndamentoController>
    {
        /// <summary>
        /// The field is created with the controller instance and is used only by
        /// CancelarAtendimento.
        /// </summary>
        private AtendimentoModulo atendimentoModulo = new AtendimentoModulo();

        #region Cancelar Atendimento

        [HttpPost, Route("CancelarAtendimento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CancelarAtendimento(CancelarAtendimentoRequest request)
        {
            try
            {
                // The action returns an untyped ActionResult, and the module's return value
                // becomes the 200 body.
                return Ok(atendimentoModulo.CancelarAtendimento(request));
            }
            catch (Exception ex)
            {
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }

        #endregion

        /// <summary>
        /// The route and verb come from the custom HttpPostBeltaro attribute rather than HttpPost
        /// plus Route. No catch block is present, so an exception from ConfirmarAgendamento leaves
        /// the action and is handled by the base class or the pipeline.
        /// </summary>
        [HttpPostBeltaro("ConfirmarAgendamento")]
        public ActionResult<string> ConfirmarAgendamento(ConfirmarAgendamentoModel request)
        {
            return Ok(new OfiAtendimentoModulo().ConfirmarAgendamento(request));
        }
    }
}
