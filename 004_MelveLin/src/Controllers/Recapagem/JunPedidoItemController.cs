/*
 * Serves HTTP endpoints under Recapagem/JunPedidoItem that list, fetch, create and update
 * JunPedidoItem records. Listing is scoped to one order, identified by Empresa, Revenda and Pedido
 * together. Each action forwards its input to the controller's JunPedidoItemModulo and returns the
 * result as 200. Any exception is mapped by ExceptionManager.RetornaMensagemDeErro to a status and
 * body, with 500 used when no status is given.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Recapagem;
using MelveLin.ExceptionManager;
using MelveLin.Recapagem.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Recapagem
{

    [Route("Recapagem/JunPedidoItem")]
    [ApiController]
    public class JunPedidoItemController : ControllerBase
    {
        private const string rota = "Recapagem/JunPedidoItem";
        readonly JunPedidoItemModulo modulo = new JunPedidoItemModulo();


        /// <summary>
        /// The list takes a third path segment for the order number, so "Lista/1/4/55" calls
        /// ObterListaJunPedidoItem(1, 4, 55). Under default [ApiController] handling, a segment
        /// that is not an integer fails binding and returns 400 before this code runs.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}/{Pedido}")]
        [ProducesResponseType(typeof(List<JunPedidoItemModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<JunPedidoItemModel>> ListaRegistrosJunPedidoItem(int Empresa, int Revenda, int Pedido)
        {
            try
            {
                return Ok(modulo.ObterListaJunPedidoItem(Empresa, Revenda, Pedido));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(JunPedidoItemModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<JunPedidoItemModel> ObtemRegistroJunPedidoItem(JunPedidoItemBaseModel Identificador)
        {
            try
            {
                // The identifier is bound from the POST body, and whatever the module returns for
                // it is sent with status 200.
                return Ok(modulo.ObterRegistroJunPedidoItem(Identificador));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroJunPedidoItem(JunPedidoItemModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroJunPedidoItem(Registro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroJunPedidoItem(JunPedidoItemEstruturaUpdateModel Registro)
        {
            try
            {
                // The wrapper holds the new item values and the key of the item to change, passed
                // to the module in that order. A null wrapper throws inside the try and is handled
                // by the catch.
                return Ok(modulo.AlteraRegistroJunPedidoItem(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                // The exception manager decides both the status code and the body; when its
                // StatusCode is null, the response falls back to 500.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }


    }
}
