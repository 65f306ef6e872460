/*
 * Forwards a payment-link return to the controller's _modulo and sends back whatever
 * RetornoPagtoLinKPagamento yields as the 200 body.
 */
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Responses;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    public partial class MundipaggController
    {
        /// <summary>
        /// Served at ObterRetornoPagamentoLinkPagamento, which does not match the method name
        /// obterRetornoLinkPagamento, so clients must use the route text.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterRetornoPagamentoLinkPagamento")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponsePedidoMundipagg))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult obterRetornoLinkPagamento(DadosRetornoPagamentoModel parametrosPagamento)
        {
            try
            {
                return Ok(_modulo.RetornoPagtoLinKPagamento(parametrosPagamento));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Any exception becomes the status and body from RetornaMensagemDeErro, with 500
                // when no status is supplied.
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
    }
}
