/*
 * Exposes create, read, update and delete endpoints for stock-item flags, each forwarding to one
 * PecFlagItemEstoqueModulo held by the controller. Reads return the module's data, while writes
 * ignore any module result and answer with a fixed confirmation text built after the module call
 * returns. Every exception goes through ExceptionManager, whose ObjectResult supplies the response
 * status and body.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Pecas.Modulos;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// Routes are resource-style: the base path alone serves list (GET) and insert (POST), and base
    /// path plus an integer id serves single read, update and delete, e.g. PUT
    /// Pecas/Cadastros/FlagItemEstoque/7.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class PecFlagItemEstoqueController : ControllerBase
    {
        private const string rota = "Pecas/Cadastros/FlagItemEstoque";

        private readonly PecFlagItemEstoqueModulo modulo = new PecFlagItemEstoqueModulo();

        [Route(""), AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(List<PecFlagItemEstoqueModel>)), ProducesResponseType(412, Type = typeof(string)),
         ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecFlagItemEstoqueModel>> ObterListaFlagItemEstoque()
        {
            try
            {
                return Ok(this.modulo.ObterListaFlagItemEstoque());
            }
            catch (Exception erro)
            {
                ObjectResult mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        /// <summary>
        /// The single-record read returns PecFlagItemEstoqueItemModel, a different type from the
        /// list entries.
        /// </summary>
        [Route("{id}"), AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(PecFlagItemEstoqueItemModel)), ProducesResponseType(412, Type = typeof(string)),
         ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecFlagItemEstoqueItemModel> ObterFlagItemEstoque(int id)
        {
            try
            {
                return Ok(this.modulo.ObterFlagItemEstoque(id));
            }
            catch (Exception erro)
            {
                ObjectResult mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [Route(""), AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string)), ProducesResponseType(412, Type = typeof(string)),
         ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirFlagItemEstoque(PecFlagItemEstoqueModel flagItemEstoque)
        {
            try
            {
                // The confirmation is formatted only after this call completes, so an exception
                // here skips it and the client gets the error response instead.
                this.modulo.InserirFlagItemEstoque(flagItemEstoque);

                // Produces "Flag Item Estoque inserido(a) com sucesso!"; the other write actions
                // follow the same pattern with their own verbs.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Flag Item Estoque"));
            }
            catch (Exception erro)
            {
                ObjectResult mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [Route("{id}"), AcceptVerbs("PUT")]
        [ProducesResponseType(200, Type = typeof(string)), ProducesResponseType(412, Type = typeof(string)),
         ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarFlagItemEstoque(PecFlagItemEstoqueModel flagItemEstoque, int id)
        {
            try
            {
                // The key comes from the route and the new data from the body; the two are passed
                // separately, and nothing here checks the body against the id.
                this.modulo.AlterarFlagItemEstoque(flagItemEstoque, id);

                return Ok(string.Format("{0} alterado com sucesso!", "Flag Item Estoque"));
            }
            catch (Exception erro)
            {
                ObjectResult mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [Route("{id}"), AcceptVerbs("DELETE")]
        [ProducesResponseType(200, Type = typeof(string)), ProducesResponseType(412, Type = typeof(string)),
         ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletarFlagItemEstoque(int id)
        {
            try
            {
                // Deletion is by route id alone, and the fixed response text does not depend on
                // how many records the module removed.
                this.modulo.DeletarFlagItemEstoque(id);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Flag Item Estoque"));
            }
            catch (Exception erro)
            {
                // As in the other actions, a missing status code on the ObjectResult becomes 500.
                ObjectResult mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }
    }
}
