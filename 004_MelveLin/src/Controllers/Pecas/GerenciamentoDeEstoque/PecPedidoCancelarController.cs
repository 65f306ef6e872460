/*
 * Exposes HTTP endpoints under one route prefix for listing, inspecting and cancelling parts
 * orders. Each action passes its request data to one of three module objects and returns the
 * module's result in a 200 response. No action keeps state between calls, and the modules are
 * built by field initializers, so each controller instance owns its own set. Every action follows
 * the same pattern: on any exception, ExceptionManager.RetornaMensagemDeErro turns it into an
 * ObjectResult, whose status and body are copied into the response.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.Net.Mime;

namespace MelveLin.Controllers.Pecas.GerenciamentoDeEstoque
{
    /// <summary>
    /// Action routes are appended to this prefix. ListarPedidos answers at
    /// Pecas/GerenciamentoDeEstoque/Compras/PedidoDeItens/CancelarPedido/ListarPedidos, and the
    /// CancelarPedido action answers at the same prefix followed by /CancelarPedido.
    /// </summary>
    [Route("Pecas/GerenciamentoDeEstoque/Compras/PedidoDeItens/CancelarPedido")]
    [ApiController]
    public class PecPedidoCancelarController : ControllerBase
    {

        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so these module instances are
        /// rebuilt for each request rather than shared between requests.
        /// </summary>
        private readonly PecPedidoCancelarModulo pecPedidoCancelarModulo = new PecPedidoCancelarModulo();
        private readonly PecPedidoModulo pecPedidoModulo = new PecPedidoModulo();
        private readonly PecItemPedidoModulo pecItemPedidoModulo = new PecItemPedidoModulo();

        [HttpPost("ListarPedidos")]
        [ProducesResponseType(200, Type = typeof(List<PecPedidoCancelarModel>))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
       
        public ActionResult<List<PecPedidoCancelarModel>> ListarPedidos(PecPedidoFiltroModel filtro)
        {
            try
            {
                // The filter arrives from the request body, since [ApiController] binds complex
                // POST parameters from there, and the module's list is returned as is.
                return Ok(pecPedidoModulo.ListarPedidos(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A result with no status code falls back to 500, so a missing StatusCode never
                // sends an error body under a success status.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost("ObterPedido")]
        [ProducesResponseType(200, Type = typeof(PecPedidoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecPedidoModel> ObterPedido(PecPedidoBaseModel Pedido)
        {
            try
            {
                // Empresa, Revenda and Pedido together identify the order, and the same three
                // values key the item listing and the cancellation below.
                return Ok(pecPedidoModulo.ObterPedido(Pedido.Empresa, Pedido.Revenda, Pedido.Pedido));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost("ListarItensPedido")]
        [ProducesResponseType(200, Type = typeof(List<PecItemPedidoResumido>))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecItemPedidoModel>> ListarItensPedido(PecPedidoBaseModel Pedido)
        {
            try
            {
                return Ok(pecItemPedidoModulo.ListaItensPedidoResumido(Pedido.Empresa, Pedido.Revenda, Pedido.Pedido));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpGet("ListarSituacao")]
        [ProducesResponseType(200, Type = typeof(List<SituacaoPedidoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<SituacaoPedidoModel>> ListarSituacao()
        {
            try
            {
                // This action takes no input, which is why it is exposed as GET while the others
                // are POST.
                return Ok(pecPedidoModulo.ListaSituacao());
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost, Route("CancelarPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CancelarPedido(PecPedidoBaseModel Pedido)
        {
            try
            {
                // The module receives a fresh Selrozo suggestion module as the handler for the
                // manufacturer's suggestion step. Any other manufacturer would need a different
                // instance passed here.
                pecPedidoCancelarModulo.CancelarPedido(Pedido.Empresa, Pedido.Revenda, Pedido.Pedido, new MelveLin.Fabrica.Selrozo.Modulos.ToySugestaoModulo());
                // The success text is sent only when CancelarPedido returns without throwing; any
                // failure in the module skips it and goes to the catch block.
                return Ok("Pedido cancelado com sucesso");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

    }
}
