/*
 * Exposes QRBeltaro payment endpoints: one GET checks a payment's status by environment and
 * payment id, and the POSTs activate or deactivate a PDV and create, confirm or cancel a payment.
 * Each POST receives a QRBeltaroRequests wrapper and unpacks it into Model and Ambiente, which are
 * passed in that order to the matching QRBeltaroModulo method. All five actions share the same
 * try/catch shape. On success they return the module result with 200; on failure they return the
 * status and body from RetornaMensagemDeErro.
 */
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net;

namespace MelveLin.Controllers.Faturamento.QRBeltaro
{
    /// <summary>
    /// Every action builds its own QRBeltaroModulo, so nothing held by the module outlives a single
    /// request.
    /// </summary>
    [Route("QRBeltaro")]
    [ApiController]
    public class QRBeltaroController : ControllerBase
    {
        /// <summary>
        /// Both values come from the path. For example, GET
        /// QRBeltaro/ConsultaSituacaoPagamento/1/abc binds Ambiente = 1 and PaymentId = "abc".
        /// Because {Ambiente} has no int constraint, a non-numeric segment still matches the route
        /// but fails binding, and [ApiController] answers that with an automatic 400 before the
        /// action runs.
        /// </summary>
        [AcceptVerbs(WebRequestMethods.Http.Get)]
        [Route("ConsultaSituacaoPagamento/{Ambiente}/{PaymentId}")]
        [ProducesResponseType(200, Type = typeof(DTO.Results.Faturamento.ConsultaSituacaoPagamentoResposne))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DTO.Results.Faturamento.ConsultaSituacaoPagamentoResposne> ConsultaSituacaoPagamento(int Ambiente, string PaymentId)
        {
            try
            {
                QRBeltaroModulo _modulo = new();
                // The module takes the payment id first and the environment second, the reverse of
                // the order in the route.
                return Ok(_modulo.ConsultaSituacao(PaymentId, Ambiente));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("AtivarDesativarPDV")]
        [ProducesResponseType(200, Type = typeof(DTO.Results.Faturamento.AtivarDesativarPDVResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DTO.Results.Faturamento.AtivarDesativarPDVResult> AtivarDesativarPDV(QRBeltaroRequests<DTO.Requests.Faturamento.AtivarDesativarPDVModel> Payload)
        {
            try
            {
                QRBeltaroModulo _modulo = new();
                // Payload.Model is passed through without a null check, so a null Model reaches
                // the module and any exception that follows is handled by the catch below.
                return Ok(_modulo.AtivarDesativarPDV(Payload.Model, Payload.Ambiente));
            }
            catch (Exception ex)
            {
                // Besides the documented 200 and 500, this catch returns whatever status
                // RetornaMensagemDeErro reports, falling back to 500 only when that status is
                // null.
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("CriaPagamentoQRBeltaro")]
        [ProducesResponseType(200, Type = typeof(DTO.Results.Faturamento.QRBeltaroCriaPagamentoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriarPagamento(QRBeltaroRequests<DTO.Requests.Faturamento.QRBeltaroCriarPagamentoModel> Payload)
        {
            try
            {
                QRBeltaroModulo _modulo = new();
                // The action is declared as ActionResult<string>, but Ok wraps whatever
                // CriaPagamento returns, so the response body carries that value's type.
                return Ok(_modulo.CriaPagamento(Payload.Model, Payload.Ambiente));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("ConfirmarPagamentoQRBeltaro")]
        [ProducesResponseType(200, Type = typeof(DTO.Results.Faturamento.QRBeltaroConfirmaPagamentoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DTO.Results.Faturamento.QRBeltaroConfirmaPagamentoResult> ConfirmarPagamento(QRBeltaroRequests<DTO.Requests.Faturamento.QRBeltaroConfirmaPagamentoModel> Payload)
        {
            try
            {
                QRBeltaroModulo _modulo = new();
                // As in the other POSTs, confirmation receives the unwrapped Model and Ambiente in
                // that order.
                return Ok(_modulo.ConfirmaPagamento(Payload.Model, Payload.Ambiente));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [AcceptVerbs(WebRequestMethods.Http.Post)]
        [Route("CancelaPagamentoQRBeltaro")]
        [ProducesResponseType(200, Type = typeof(DTO.Results.Faturamento.QRBeltaroCancelarPagamentoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DTO.Results.Faturamento.QRBeltaroCancelarPagamentoResult> CancelaPagamento(QRBeltaroRequests<DTO.Results.Faturamento.QRBeltaroCancelarPagamentoModel> Payload)
        {
            try
            {
                QRBeltaroModulo _modulo = new();
                // Cancellation follows the same unwrap-and-delegate path, with its model type
                // taken from the DTO.Results.Faturamento namespace.
                return Ok(_modulo.CancelaPagamento(Payload.Model, Payload.Ambiente));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
