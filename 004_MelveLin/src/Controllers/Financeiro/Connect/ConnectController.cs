/*
 * Exposes card-machine order operations under the Connect route: creating an order from a JSON
 * body, closing and reopening it, printing its invoice, reading it, and cancelling a charge. Each
 * action passes its route values and body unchanged to one ConnectApplicationModulo instance and
 * returns that module's result as 200 OK. Any exception is mapped by
 * ExceptionManager.RetornaMensagemDeErro to a status code and body, and the status becomes 500
 * when the mapper gives none.
 */
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.DTO.Requests.Financeiro.Connect;
using MelveLin.DTO.Results.Financeiro.Connect;
using MelveLin.Financeiro.Modulos;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Financeiro.Connect
{
    /// <summary>
    /// The [controller] token resolves to the class name without its Controller suffix, so paths
    /// start with Connect/, e.g. POST Connect/CriarPedidoMaquininha.
    /// </summary>
    [Route("[controller]")]
    [ApiController]
    public class ConnectController : ControllerBase
    {
        /// <summary>
        /// The fully qualified type name ties this field to the Application namespace even though
        /// MelveLin.Financeiro.Modulos is imported too; this one instance serves every action.
        /// </summary>
        private readonly MelveLin.Application.Financeiro.Modulo.ConnectApplicationModulo _modulo = new();
        /// <summary>
		/// Criar pedido maquininha JSON
		/// </summary>
        /// <param name="Model">Estrutura esperada para o json.[Estrutura](ConnectController.CriarPedidoMaquininha.Request.estrutura.json)</param>
        [AcceptVerbs("POST")]
        [Route("CriarPedidoMaquininha")]
        [ProducesResponseType(200, Type = typeof(CriarPedidoMaquininhaConnectResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CriarPedidoMaquininhaConnectResult> CriarPedidoMaquininha([FromBody] CriarPedidoMaquininhaConnectRequest Model)
        {
            try
            {
                // With [ApiController], a body that fails model validation gets an automatic 400
                // before this line runs.
                return Ok(_modulo.CriarPedidoMaquininha(Model));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Errors keep whatever status the mapper assigns and fall back to 500 only when it
                // assigns none.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
		/// Fechar pedido maquininha
		/// </summary>
        /// <param name="Status">Indica se o pedido deverá ser fechado ou reaberto.[Estrutura](ConnectController.FecharPedido.Request.estrutura.json)</param>
        [AcceptVerbs("PATCH")]
        [Route("FecharPedido/{KeyConta}/{IdPedido}")]
        [ProducesResponseType(200, Type = typeof(FecharPedidoConnectResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FecharPedidoConnectResult> FecharPedido(string KeyConta, string IdPedido, [FromBody] FecharPedidoConnectRequest Status)
        {
            try
            {
                // KeyConta and IdPedido are taken from the path as plain strings and passed in
                // route order, together with the body model.
                return Ok(_modulo.FecharPedido(KeyConta, IdPedido, Status));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
		/// Abrir pedido maquininha
		/// </summary>
        [AcceptVerbs("PATCH")]
        [Route("AbrirPedido/{KeyConta}/{IdPedido}")]
        [ProducesResponseType(200, Type = typeof(FecharPedidoConnectResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FecharPedidoConnectResult> AbrirPedido(string KeyConta, string IdPedido)
        {
            try
            {
                // Unlike FecharPedido, this action reads no body; its response uses the same
                // FecharPedidoConnectResult type.
                return Ok(_modulo.AbrirPedido(KeyConta, IdPedido));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
		/// Imprimir NF
		/// </summary>
        /// <param name="Model">Informações para impressão da NF.[Estrutura](ConnectController.ImpressaoNF.Request.estrutura.json)</param>
        [AcceptVerbs("POST")]
        [Route("ImpressaoNF/{IdPedido}")]
        [ProducesResponseType(200, Type = typeof(ImpressaoNFConnectResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImpressaoNFConnectResult> ImpressaoNF(string IdPedido, [FromBody] ImpressaoNFConnectRequest Model)
        {
            try
            {
                // Only the order id comes from the path, and everything else the module needs for
                // the invoice comes from the body model.
                return Ok(_modulo.ImpressaoNF(IdPedido, Model));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Obter pedido
        /// </summary>
        /// <param name="KeyConta">Chave da conta (identificação da venda maquininha).</param>
        /// <param name="IdPedido">Identificador do pedido.[Estrutura](ConnectController.ObterPedido.Request.estrutura.json)</param>
        [AcceptVerbs("GET")]
        [Route("ObterPedido/{KeyConta}/{IdPedido}")]
        [ProducesResponseType(200, Type = typeof(ObterPedidoConnectResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterPedidoConnectResult> ObterPedido(string IdPedido, string KeyConta)
        {
            try
            {
                // Arguments bind by name, not position: the route lists KeyConta first, while both
                // the method and the module call take IdPedido first.
                return Ok(_modulo.ObterPedido(IdPedido, KeyConta));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Cancelar Cobrança
        /// </summary>
        /// <param name="KeyConta">Chave da conta (identificação da venda maquininha).</param>
        /// <param name="IdCobranca">Identificador da cobrança.</param>
        /// <param name="Valor">Valor do cancelamento.[Estrutura](ConnectController.CancelarCobranca.Request.estrutura.json)</param>
        [AcceptVerbs("DELETE")]
        [Route("CancelarCobranca/{KeyConta}/{IdCobranca}")]
        [ProducesResponseType(200, Type = typeof(CancelarCobrancaConnectResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CancelarCobrancaConnectResult> CancelarCobranca(string KeyConta, string IdCobranca, CancelarCobrancaConnectRequest? Valor)
        {
            try
            {
                // Valor is declared nullable and is passed to the module exactly as received, so
                // the module decides what happens when no amount is given.
                return Ok(_modulo.CancelarCobranca(KeyConta, IdCobranca, Valor));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // As in every action, a null mapped status becomes 500.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
