/*
 * Exposes HTTP endpoints under Pecas/Cadastro/PecTagItemEstoque for listing, fetching, inserting,
 * changing and deleting tag records of stock items, plus two lookups: tags by resale and tag names
 * by a posted filter. Every action hands its work to one module call and wraps the result in a 200
 * response. Most actions use the controller's own PecTagItemEstoqueModulo; GetTagItemRevenda
 * builds a PecTagItemRevendaModulo for its one call. Any exception goes through the shared
 * ExceptionManager, so all actions share one error format and status rule.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.ExceptionManager;


namespace MelveLin.Controllers.Pecas.Cadastros
{
    [ApiController]
    [Route("Pecas/Cadastro/PecTagItemEstoque")]
    public class PecTagItemEstoqueController : ControllerBase
    {

        /// <summary>
        /// Created with the controller instance and used by every action except GetTagItemRevenda,
        /// so any state it holds lasts only as long as that instance.
        /// </summary>
        readonly PecTagItemEstoqueModulo modulo = new PecTagItemEstoqueModulo();

        [ProducesResponseType(200, Type = typeof(List<PecTagItemEstoqueModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet, Route("GetTagItemEstoque")]
        public ActionResult<List<PecTagItemEstoqueModel>> ObterListaTagItemEstoque()
        {
            try
            {
                // The module's list is returned as the 200 body unchanged, with no filtering or
                // paging at this layer.
                return Ok(modulo.ObterListaTagItemEstoque());
            }
            catch (Exception excomum)
            {
                // The exception manager turns any exception into an ObjectResult that carries the
                // status and body to send.
                ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excomum);
                // A null StatusCode on the converted result falls back to 500, so an error is
                // never sent back as success; the body is whatever Value the manager built.
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(PecTagItemEstoqueItemModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet, Route("GetTagItemEstoque/{id}")]
        public ActionResult<PecTagItemEstoqueItemModel> ObterTagItemEstoque(int id)
        {
            try
            {
                // The id comes from the route segment; with [ApiController] a value that is not an
                // int is rejected by model validation before this line runs.
                return Ok(modulo.ObterTagItemEstoque(id));
            }
            catch (Exception excomum)
            {
                ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excomum);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost, Route("InserirTagItemEstoque")]
        public ActionResult<string> InserirTagItemEstoque(PecTagItemEstoqueModel model)
        {
            try
            {
                // The model is bound from the JSON request body because of [ApiController]; the
                // 200 message is only built if this call returns without throwing.
                modulo.InserirTagItemEstoque(model);
                // The reply is a fixed confirmation text, not the stored record or a new key, so a
                // caller needing the id has to query again.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Tag Itens"));
            }
            catch (Exception excomum)
            {
                ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excomum);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut, Route("AlteraTagItemEstoque/{Id}")]
        public ActionResult<string> AlterarTagItemEstoque(PecTagItemEstoqueModel model, int Id)
        {
            try
            {
                // The record key comes from the route's Id while the new values come from the
                // body, so an id inside the body is not what selects the row here.
                modulo.AlterarTagItemEstoque(model, Id);
                return Ok(string.Format("{0} alterado com sucesso!", "Tag Itens"));
            }
            catch (Exception excomum)
            {
                ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excomum);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpDelete, Route("DeletarTagItemEstoque/{Id}")]
        public ActionResult<string> DeletarTagItemEstoque(int Id)
        {
            try
            {
                // Only the route Id is sent; the success text is plural-neutral and does not
                // report how many rows the module removed.
                modulo.DeletarTagItemEstoque(Id);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Tag Itens"));
            }
            catch (Exception excomum)
            {
                ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excomum);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(List<PecTagItemRevendaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet, Route("GetTagItemRevenda/{Tag}")]
        public ActionResult<List<PecTagItemRevendaModel>> GetTagItemRevenda(int Tag)
        {
            try
            {
                // A separate module is built per call because this lookup reads resale tags rather
                // than the stock tags served by the field module.
                var mdlTagItem = new PecTagItemRevendaModulo();
                // Tag is the route segment value; an empty list still comes back as 200.
                return Ok(mdlTagItem.GetTagItemRevenda(Tag));
            }
            catch (Exception excomum)
            {
                ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excomum);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(List<PecTagItemEstoqueTagNomeResultModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost, Route("ObterListaTagNome")]
        public ActionResult<List<PecTagItemEstoqueTagNomeResultModel>> ObterListaTagNome(PecTagItemEstoqueTagNomeRequestModel parametros)
        {
            try
            {
                // POST is used so the filter object can travel in the request body; the module's
                // result list is returned as is.
                return Ok(modulo.ObterListaTagNome(parametros));
            }
            catch (Exception excomum)
            {
                ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excomum);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }



    }
}
