/*
 * Serves the WMS integration endpoints under Pecas/IntegracaoWMS. Each action passes a request
 * body or route values, plus empresa and revenda, to one method of the WMSModulo field and returns
 * the module's result as a 200. Every action has the same try/catch shape: any exception goes to
 * ExceptionManager.RetornaMensagemDeErro, which picks the status code and body, and 500 is used
 * when it gives no code.
 */
using MelveLin.DTO.Models.Pecas.IntegracaoWMSModel;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas
{
    [Route("Pecas/IntegracaoWMS")]
    [ApiController]
    public class IntegracaoWMSController : ControllerBase
    {
        /// <summary>
        /// The controller instance creates this field. Under the framework's default controller
        /// activation that means a new WMSModulo for each request, so instance fields in the module
        /// do not carry over between requests.
        /// </summary>
        readonly WMSModulo wMS = new();

        /// <summary>
        /// The ProducesResponseType attributes only describe responses for API metadata. The status
        /// actually returned on failure comes from the catch block, so a 412 appears only when the
        /// exception manager maps an exception to it.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("CriaPedido/{empresa}/{revenda}")]
        public ActionResult CriaPedido(CriaPedidoWMSModel pedido, int empresa, int revenda)
        {
            try
            {
                return Ok(wMS.CriaPedidoWMS(pedido, empresa, revenda));
            }
            catch (Exception ex)
            {
                // Every exception type from the module is converted here. The helper returns an
                // object whose nullable StatusCode and Value become the response.
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The ?? falls back to 500 when the helper sets no code. For example, StatusCode
                // 412 gives a 412 with Value as the body, and StatusCode null gives a 500.
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("ConsultaSituacaoPedido/{empresa}/{revenda}/{contato}")]
        public ActionResult ConsultaSituacaoPedido(int empresa, int revenda, int contato)
        {
            try
            {
                // All inputs come from the path. A GET to ConsultaSituacaoPedido/1/2/345 calls the
                // module with empresa 1, revenda 2 and contato 345.
                return Ok(wMS.ConsultaSituacaoPedido(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("ObterQuantidadePedido/{empresa}/{revenda}")]
        public ActionResult ObterQuantidadePedido(PedidoQuantidade model, int empresa, int revenda)
        {
            try
            {
                // The public route is ObterQuantidadePedido, but the module method it calls is
                // ConsultarQuantidadeDoPedido.
                return Ok(wMS.ConsultarQuantidadeDoPedido(model, empresa, revenda));
            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("CancelamentoPedido/{empresa}/{revenda}")]
        public ActionResult CancelamentoPedido(CancelaPedidoWMSModel pedido, int empresa, int revenda)
        {
            try
            {
                // The CancelaPedidoWMSModel body is passed through unchanged; any cancellation
                // rules are the module's.
                return Ok(wMS.CancelaPedido(pedido, empresa, revenda));
            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("InsereChaveNfe/{empresa}/{revenda}")]
        public ActionResult InsereChaveNfe(InsereChaveNfeWMSModel pedido, int empresa, int revenda)
        {
            try
            {
                // The body model and route keys go straight to the module, and its return value
                // becomes the 200 body.
                return Ok(wMS.InsereChaveNfe(pedido, empresa, revenda));
            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        /// <summary>
        /// AcceptVerbs("POST") routes the same way as [HttpPost]. These last three actions document
        /// 400 instead of 412, but their catch block is identical, so the real status still depends
        /// on the exception manager.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CadastroNovoItem/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CadastroItem(CadastroNovoItemWMSModel model, int empresa, int revenda)
        {
            try
            {
                return Ok(wMS.CadastroNovoItem(model, empresa, revenda));
            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("NotaFiscal/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult NotaFiscal(NotaFiscalWMSModel model, int empresa, int revenda)
        {
            try
            {
                // As in the other actions, the module's result is wrapped in Ok without any
                // change.
                return Ok(wMS.NotaFiscalWMS(model, empresa, revenda));
            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ConfirmaRecebimento/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ConfirmacaoRecebimento(ConfirmaRecebimentoWMSModel model, int empresa, int revenda)
        {
            try
            {
                // The URL uses the route name ConfirmaRecebimento, not the action name
                // ConfirmacaoRecebimento.
                return Ok(wMS.ConfirmaRecebimento(model, empresa, revenda));
            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }


    }

}
