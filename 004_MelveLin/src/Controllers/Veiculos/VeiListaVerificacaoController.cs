/*
 * Serves vehicle verification lists and their items under Veiculos/Cadastros/CheckListVeiculo.
 * List-level reads and writes go to the veiListaVerificacaoModulo field, and item listing,
 * inclusion and reordering go to veiListaVerificacaoItemModulo. The brand lookup and the record
 * selection instead build their own module objects on each call. Every action wraps its call in
 * the same handler, where ExceptionManager turns the exception into a message whose status code is
 * used when set and 500 otherwise. Success answers are either the module result or a fixed
 * Portuguese text.
 */
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
namespace MelveLin.Controllers.Veiculos
{
    /// <summary>
    /// Inherits Controller rather than ControllerBase, unlike the other controllers in this folder.
    /// </summary>
    [ApiController]
    [Route("Veiculos/Cadastros/CheckListVeiculo")]
    public class VeiListaVerificacaoController : Controller
    {
        /// <summary>
        /// Both module fields are created with the controller and shared by all its actions.
        /// </summary>
        private readonly VeiListaVerificacaoModulo veiListaVerificacaoModulo = new VeiListaVerificacaoModulo();
        /// <summary>
        /// Built with a null constructor argument, and every item action below uses this single
        /// instance.
        /// </summary>
        private readonly VeiListaVerificacaoItemModulo veiListaVerificacaoItemModulo = new VeiListaVerificacaoItemModulo(null);

        [HttpGet]
        [Route("ListaCheckListVeiculo/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<VeiListaVerificacaoModel>))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult ListaCheckListVeiculo(int empresa, int revenda)
        {
            try
            {
                // The two-argument Get returns the lists of one empresa and revenda.
                return Ok(veiListaVerificacaoModulo.Get(empresa, revenda));
            }
            catch (Exception ex)
            {
                var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // An exception the manager maps to 412 answers 412, while one with no status code
                // answers 500.
                return StatusCode(message.StatusCode ?? 500, message.Value);
            }
        }
        
        [HttpGet]
        [Route("HabilitaTiposVeiculo/{empresa}/{revenda}/{listaVerificacao}")]
        [ProducesResponseType(200, Type = typeof(VeiListaVerificacaoTipoFamilia))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult HabilitaTipoVeiculo(int empresa, int revenda, int listaVerificacao)
        {
            try
            {
                // The URL segment is HabilitaTiposVeiculo, plural, while the method is singular.
                // HabilitaTiposVeiculo/1/2/5 asks about list 5 of empresa 1, revenda 2.
                return Ok(veiListaVerificacaoModulo.HabilitaTipoVeiculo(empresa, revenda, listaVerificacao));
            }
            catch (Exception ex)
            {
                var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode ?? 500, message.Value);
            }
        }
        
        [HttpGet]
        [Route("ObterMarca/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult ObterMarca(int empresa, int revenda)
        {
            try
            {
                // A fresh GerRevendaModulo is created on each call, and ObterMarca gets null as
                // its third argument.
                return Ok(new GerRevendaModulo().ObterMarca(empresa, revenda, null));
            }
            catch (Exception ex)
            {
                var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode ?? 500, message.Value);
            }
        }


        [HttpGet]
        [Route("ObterCheckListVeiculo/{empresa}/{revenda}/{listaVerificacao}")]
        [ProducesResponseType(200, Type = typeof(VeiListaVerificacaoModel))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult ObterCheckListVeiculo(int empresa, int revenda, int listaVerificacao)
        {
            try
            {
                // The three-argument Get overload narrows the result to the single list named by
                // listaVerificacao.
                return Ok(veiListaVerificacaoModulo.Get(empresa, revenda, listaVerificacao));
            }
            catch (Exception ex)
            {
                var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode ?? 500, message.Value);
            }
        }


        [HttpGet]
        [Route("ListaItens/{empresa}/{revenda}/{listaVerificacao}")]
        [ProducesResponseType(200, Type = typeof(List<VeiListaVerificacaoItemModel>))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult ListaItens(int empresa, int revenda, int listaVerificacao)
        {
            try
            {
                // The items of one list come from the item module, not from
                // veiListaVerificacaoModulo.
                return Ok(veiListaVerificacaoItemModulo.GetTodosItemLista(empresa, revenda, listaVerificacao));
            }
            catch (Exception ex)
            {
                var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode ?? 500, message.Value);
            }
        }

        [HttpPost]
        [Route("IncluirCheckListVeiculo")]
        [ProducesResponseType(200, Type = typeof(VeiListaVerificacaoInsertReturn))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult IncluirCheckListVeiculo(VeiListaVerificacaoModel request)
        {
            try
            {
                // The module's Post result is returned to the caller, declared as
                // VeiListaVerificacaoInsertReturn, whereas the update and delete actions return
                // only text.
                return Ok(veiListaVerificacaoModulo.Post(request));
            }
            catch (Exception ex)
            {
                var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode ?? 500, message.Value);
            }
        }
        
        [HttpPost]
        [Route("SelRegistroCheckList")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCheckList(VeiCheckListModulo.SelRegistroCheckListModulo filtro)
        {
            try
            {
                // The body is bound to the nested SelRegistroCheckListModulo type. A new instance
                // of that type runs the query with the bound body as its filter, and its
                // SelRegistro converts implicitly to the ActionResult.
                return new VeiCheckListModulo.SelRegistroCheckListModulo().SelRegistroCheckList(filtro);
            }
            catch (Exception ex)
            {
                var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode ?? 500, message.Value);
            }
        }

        [HttpPost]
        [Route("IncluiExcluiItemLista")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult IncluiExcluiItemLista(ListaItens request)
        {
            try
            {
                // IncluiExcluiItemLista and AtualizarOrdemItens both take a ListaItens body, and
                // this one returns only a fixed text after the module call.
                veiListaVerificacaoItemModulo.IncluiExcluiItemLista(request);
                return Ok(string.Format("Itens salvos com sucesso."));
            }
            catch (Exception ex)
            {
                var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode ?? 500, message.Value);
            }
        }

        [HttpPut]
        [Route("AlteraCheckListVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult AlteraCheckListVeiculo(VeiListaVerificacaoModel request)
        {
            try
            {
                // Put gives nothing back to the caller, so success is signalled only by the fixed
                // text.
                veiListaVerificacaoModulo.Put(request);
                return Ok(string.Format("{0} alterado com sucesso!", "Lista de Verificação do veículo"));
            }
            catch (Exception ex)
            {
                var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode ?? 500, message.Value);
            }
        }


        [HttpPut]
        [Route("AtualizarOrdemItens")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult AtualizarOrdemItens(ListaItens request)
        {
            try
            {
                // Takes the same ListaItens shape as IncluiExcluiItemLista, sent here to
                // AtualizarOrdemItens to change the item order.
                veiListaVerificacaoItemModulo.AtualizarOrdemItens(request);
                return Ok("Item de Lista de Verificação do veículo reordenado com sucesso!");
            }
            catch (Exception ex)
            {
                var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode ?? 500, message.Value);
            }
        }

        [HttpDelete]
        [Route("DeletaCheckListVeiculo/{empresa}/{revenda}/{listaVerificacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult DeletaCheckListVeiculo(int empresa, int revenda, int listaVerificacao)
        {
            try
            {
                veiListaVerificacaoModulo.Delete(empresa, revenda, listaVerificacao);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Lista de Verificação do veículo"));
            }
            catch (Exception ex)
            {
                // The declared 412 is not produced here directly and can only come through
                // message.StatusCode from ExceptionManager.
                var message = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(message.StatusCode ?? 500, message.Value);
            }
        }
    }
}
