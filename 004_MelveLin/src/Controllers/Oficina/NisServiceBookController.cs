/*
 * Receives service-book scheduling calls and passes them to one NisServiceBookModulo that each
 * controller instance owns. Scheduling inserts and free-slot queries allow anonymous callers. They
 * validate first and call the module's main method only when validation leaves Response null, then
 * return whichever result they hold as StatusCode plus Response. The status actions return the
 * module's Menssagem instead. SendSBStatus also writes a log entry after every send. ConfirmacaoSB
 * reuses the UpdateStatusAgenda path after forcing the status to a fixed value.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina
{

    /// <summary>
    /// Classe controller de OfiAtendimento.
    /// </summary>
    [Route("Oficina/NisServiceBook")]
    [ApiController]
    public class NisServiceBookController : ControllerBase
    {
        /// <summary>
        /// ConfirmacaoSB sends this value as the status text, which is "1".
        /// </summary>
        private readonly int DRABETIX_STATUS_AG_CONFIRMAR = 1;
        /// <summary>
        /// Every action uses this one instance for validation, updates and logging.
        /// </summary>
        private readonly NisServiceBookModulo nisServiceBookModulo = new NisServiceBookModulo();
        private readonly AtendimentoOficinaModulo atendimentoOficinaModulo = new AtendimentoOficinaModulo(null);
        private readonly FuncoesGeraisOficinaModulo funcoesGeraisOficinaModulo = new FuncoesGeraisOficinaModulo();


        /// <summary>
        ///  Recebe solicitação de Agendamento Externo pela NIS
        /// </summary>
        /// <param name="serviceBookRequest">Objeto com os dados para insert de Agendamento Externo pela NIS.</param>
        [HttpPost]
        [Route("p_ws_sb002_post_scheduling")]
        [AllowAnonymous]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(NisAgendamentoBodyResponse))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(NisAgendamentoBodyResponse))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(NisAgendamentoBodyResponse))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(NisAgendamentoBodyResponse))]
        public ActionResult InsertNewSBMelveLin(InsertServiceBookRequest serviceBookRequest)
        {
            // Validation runs before any insert. A null Response means the body passed. Otherwise
            // the validation result already holds the error status and body to send.
            var validar = nisServiceBookModulo.ValidarInsertServiceBookBody(serviceBookRequest.request);

            // The insert runs only after validation passes. On failure, validar keeps the
            // validation result and is returned unchanged.
            if (validar.Response == null)
                validar = nisServiceBookModulo.InsertNewSBMelveLin(serviceBookRequest);

            // Both status code and body come from whichever result validar holds at this point.
            return StatusCode(validar.StatusCode, validar.Response);
        }


        /// <summary>
        ///  Solicitação para buscar códigos de agendamentos bloqueados/ocupados
        /// </summary>
        /// <param name="bir">Obrigatório. É a identificação da concessionária dentro da DMS Beltaro.</param>
        /// <param name="days">Obrigatório. Quantidade de dias a partir da data que a concessionária envia.</param>
        [HttpGetAttribute]
        [Route("p_ws_sb001_get_schedule")]
        [AllowAnonymous]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(IList<NisScheduleResponse>))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GetAgendaLivre(string bir, int? days)
        {
            // Both bir and days go to validation first, with days possibly null. A non-null
            // Response stops the query.
            var validar = nisServiceBookModulo.ValidarGetAgendaLivre(bir, days);

            // The free-slot query runs only when validation left Response null.
            if (validar.Response == null)
                validar = nisServiceBookModulo.GetAgendaLivre(bir, days);

            // The body here is Response, unlike the update actions, which return Menssagem.
            return StatusCode(validar.StatusCode, validar.Response);
        }


        /// <summary>
        ///  Atualizar o status do agendamento
        /// </summary>
        /// <param name="request">Os 4 status válidos de atualização são: "Scheduled" para Agendado, "Cancelled" para Cancelado, "Opened" para Aberto, "NotAttended" para Não Atendido.</param>
        [HttpPostAttribute]
        [Route("UpdateStatusAgenda")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult UpdateStatusAgenda(NisStatusUpdateRequest request)
        {
            // There is no separate validation step. The module's result gives the status code, and
            // its Menssagem becomes the body.
            var validar = nisServiceBookModulo.UpdateStatusAgenda(request);

            return StatusCode(validar.StatusCode, validar.Menssagem);
        }


        /// <summary>
        ///  Atualizar o status do agendamento da MelveLin para a BeltaroConnect
        /// </summary>
        [HttpPostAttribute]
        [Route("p_ws_sb003_update_status")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(NisStatusUpdateResponse))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SendSBStatus(NisStatusUpdateLog nisStatusUpdateLog)
        {
            // The send result supplies everything for the log entry and the HTTP reply.
            var validar = nisServiceBookModulo.SendSBStatus(nisStatusUpdateLog);
            // The log call runs whatever the status of the send. It records company, dealer,
            // message, POST method, status, route, the request and the module's response, and
            // severity.
            nisServiceBookModulo.GerarLog(nisStatusUpdateLog.Empresa, nisStatusUpdateLog.Revenda, null, validar.Menssagem, RestSharp.Method.POST, validar.StatusCode, "Oficina/NisServiceBook/p_ws_sb003_update_status", nisStatusUpdateLog, validar.Response, validar.Severidade);

            // Only Menssagem is returned. The Response that was logged is not part of the HTTP
            // body.
            return StatusCode(validar.StatusCode, validar.Menssagem);
        }


        /// <summary>
        ///  Confirmar presença do agendamento para entrar na fila da oficina
        /// </summary>
        /// <param name="request">Body da Solicitação.</param>
        [HttpPostAttribute]
        [Route("ConfirmacaoSB")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ConfirmacaoSB(NisStatusUpdateRequest request)
        {
            // Any status sent by the client is overwritten. For example, a body with Status
            // "Cancelled" is still processed with status "1".
            request.Status = DRABETIX_STATUS_AG_CONFIRMAR.ToString();

            // From here the flow is the same as UpdateStatusAgenda.
            var validar = nisServiceBookModulo.UpdateStatusAgenda(request);

            return StatusCode(validar.StatusCode, validar.Menssagem);
        }

    }

}
