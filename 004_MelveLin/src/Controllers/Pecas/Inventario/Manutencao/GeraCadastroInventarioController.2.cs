/*
 * Inventory-registration generation endpoints: visible-input settings, a confirmation step before
 * removing all items, previewing generated items, searching parts for generation, bulk insertion
 * of generated items, and adding a single item. Every action builds a fresh
 * GeraCadastroInventarioModulo, so the controller keeps nothing between requests. Any state the
 * steps depend on lives behind the module. Each try path returns 200, so the other declared
 * responses (208 dialogs, 412 messages, 500 errors) can only come from exceptions mapped by
 * ExceptionManager.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Model;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.Inventario.Manutencao
{
    public partial class GeraCadastroInventarioController
    {
        /// <summary>
        /// Retorna os dados para busca de itens no inventario
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns>Retorna os dados para busca de itens no inventario</returns>
        [HttpPost("InputVisiveisGeraCadastro")]
        [ProducesResponseType(typeof(InputVisiveisGeraCadastroResult), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InputVisiveisGeraCadastroResult> InputVisiveisGeraCadastro(InputVisiveisGeraCadastroRequest pFiltro)
        {
            try
            {
                return Ok(new GeraCadastroInventarioModulo().InputVisiveisGeraCadastro(pFiltro));
            }
            catch (Exception ex)
            {
                // Every catch in this controller repeats this mapping, using 500 when the mapper
                // gives no status, so changing the fallback means editing each action.
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Pergunta se quer realmente remover todos os itens
        /// </summary>
        [HttpPost("PerguntaGeracaoRemoveraTodosItens")]
        [ProducesResponseType(typeof(void), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult PerguntaGeracaoRemoveraTodosItens()
        {
            try
            {
                // A normal return gives a plain 200 with no body. The confirmation dialog reaches
                // the client only as the mapped exception's status and Value in the catch below.
                new GeraCadastroInventarioModulo().PerguntaGeracaoRemoveraTodosItens();
                return Ok();
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Visualiza os itens gerados em um dataset
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns>Visualiza os itens gerados em um dataset</returns>
        [HttpPost("VisualizarGeraInventario")]
        [ProducesResponseType(typeof(List<ItemInventarioModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ItemInventarioModel>> VisualizarGeraInventario(VisualizarGeraInventarioRequest pFiltro)
        {
            try
            {
                // The second argument is fixed to true for this endpoint, and the list the module
                // returns is sent as it is.
                return Ok(new GeraCadastroInventarioModulo().VisualizarGeraInventario(pFiltro, true));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Procurar os itens de gera cadastro de inventario
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns>Procurar os itens de gera cadastro de inventario</returns>
        [HttpPost("ProcurarGeraCadastroInventario")]
        [ProducesResponseType(typeof(List<PecaCadastroInventarioModel>), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<PecaCadastroInventarioModel>> ProcurarGeraCadastroInventario(ProcurarGeraCadastroInventarioRequest pFiltro)
        {
            try
            {
                // As with the removal question, a confirmation or 412 message for the search comes
                // back through the catch, not inside the 200 list.
                return Ok(new GeraCadastroInventarioModulo().ProcurarGeraCadastroInventario(pFiltro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Cria a inserção dos itens no inventário
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns>a inserção dos itens no inventário</returns>
        [HttpPost("InserirItensInventario")]
        [ProducesResponseType(typeof(List<ItemInventarioModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ItemInventarioModel>> InserirItensInventario(InserirItensInventarioRequest pFiltro)
        {
            try
            {
                // Answers with the inserted items as a list of ItemInventarioModel rather than a
                // count or a message.
                return Ok(new GeraCadastroInventarioModulo().InserirItensInventario(pFiltro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        #region ItemInventario

        /// <summary>
        /// Adiciona um Item no inventário
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns>Enviar mensagem de inserido com sucesso</returns>
        [HttpPost("InserirItem")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> InserirItem(InserirItemRequest pFiltro)
        {
            try
            {
                // The success text is built from this word, so the client receives "Item
                // inserido(a) com sucesso!", and only after InserirItem returns without throwing.
                var mensagem = "Item";
                new GeraCadastroInventarioModulo().InserirItem(pFiltro);

                return Ok($"{mensagem} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        #endregion
    }
}
