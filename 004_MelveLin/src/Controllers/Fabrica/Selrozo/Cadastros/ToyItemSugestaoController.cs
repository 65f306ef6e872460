/*
 * Exposes HTTP endpoints that read and change the items of a suggestion identified by Empresa,
 * Revenda and Sugestao. Each action builds its own module object from those keys: item reads go
 * through ToyItemSugestaoModulo, while the item list and all insert, update and delete actions go
 * through ToySugestaoModulo. Before changing anything, the insert, update and delete actions call
 * PodeAlterar on that module and go ahead only when the returned collection has at most one entry;
 * otherwise that collection is sent back as a 400 body. Every action catches any exception and
 * lets ExceptionManager.RetornaMensagemDeErro choose the status code and body, falling back to 500
 * when no code is set.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Selrozo.Cadastros
{
    /// <summary>
    /// Every route below is relative to this prefix; [ApiController] makes ASP.NET Core bind
    /// complex parameters such as ToyItemSugestaoDetalhes from the request body and answer 400 on
    /// its own when model validation fails.
    /// </summary>
    [Route("Fabrica/Selrozo/Cadastro/ToyItemSugestao")]
    [ApiController]
    public class ToyItemSugestaoController : ControllerBase
    {
        /// <summary>
        /// Looks up one item by its numeric ItemEstoque; the module is already scoped to Empresa,
        /// Revenda and Sugestao by its constructor, so only the item key is passed to
        /// GetToyItemSugestaoCompra.
        /// </summary>
        [HttpGet]
        [Route("ToyItemSugestaoCompra/{Empresa}/{Revenda}/{Sugestao}/{ItemEstoque}")]
        [ProducesResponseType(200, Type = typeof(ToyItemSugestaoDetalhes))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyItemSugestaoDetalhes> ToyItemSugestaoCompra(int Empresa, int Revenda, int Sugestao, int ItemEstoque)
        {
            try
            {
                ToyItemSugestaoModulo modulo = new ToyItemSugestaoModulo(Empresa, Revenda, Sugestao);
                return Ok(modulo.GetToyItemSugestaoCompra(ItemEstoque));
            }
            catch (Exception e)
            {
                // RetornaMensagemDeErro gives a result whose StatusCode may be null; null falls
                // back to 500, so a result carrying 412 goes out as 412 with its Value as the
                // body, and one with no code goes out as 500.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Same lookup as ToyItemSugestaoCompra but keyed by the string ItemEstoquePub: null goes
        /// in the numeric-key position and the string as the second argument.
        /// </summary>
        [HttpGet]
        [Route("ToyItemSugestaoCompraPub/{Empresa}/{Revenda}/{Sugestao}/{ItemEstoquePub}")]
        [ProducesResponseType(200, Type = typeof(ToyItemSugestaoDetalhes))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyItemSugestaoDetalhes> ToyItemSugestaoCompraPub(int Empresa, int Revenda, int Sugestao, string ItemEstoquePub)
        {
            try
            {
                ToyItemSugestaoModulo modulo = new ToyItemSugestaoModulo(Empresa, Revenda, Sugestao);
                return Ok(modulo.GetToyItemSugestaoCompra(null, ItemEstoquePub));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Returns item details through GetItemDetalhes instead of GetToyItemSugestaoCompra, with
        /// the same declared response type ToyItemSugestaoDetalhes and the same route keys.
        /// </summary>
        [HttpGet]
        [Route("ToyDetalheItemSugestao/{Empresa}/{Revenda}/{Sugestao}/{ItemEstoque}")]
        [ProducesResponseType(200, Type = typeof(ToyItemSugestaoDetalhes))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyItemSugestaoDetalhes> ToyDetalheItemSugestao(int Empresa, int Revenda, int Sugestao, int ItemEstoque)
        {
            try
            {
                ToyItemSugestaoModulo modulo = new ToyItemSugestaoModulo(Empresa, Revenda, Sugestao);
                return Ok(modulo.GetItemDetalhes(ItemEstoque));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// String-keyed twin of ToyDetalheItemSugestao: null is passed as the numeric key and
        /// ItemEstoquePub as the second argument of GetItemDetalhes.
        /// </summary>
        [HttpGet]
        [Route("ToyDetalheItemPubSugestao/{Empresa}/{Revenda}/{Sugestao}/{ItemEstoquePub}")]
        [ProducesResponseType(200, Type = typeof(ToyItemSugestaoDetalhes))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyItemSugestaoDetalhes> ToyDetalheItemSugestaoPub(int Empresa, int Revenda, int Sugestao, string ItemEstoquePub)
        {
            try
            {
                ToyItemSugestaoModulo modulo = new ToyItemSugestaoModulo(Empresa, Revenda, Sugestao);
                return Ok(modulo.GetItemDetalhes(null, ItemEstoquePub));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Lists the items by loading the whole suggestion through ToySugestaoModulo.GetToySugestao
        /// and returning only its itensSugestao collection; everything else GetToySugestao returns
        /// is dropped from the response.
        /// </summary>
        [HttpGet]
        [Route("ToyListaItemSugestaoCompra/{Empresa}/{Revenda}/{Sugestao}")]
        [ProducesResponseType(200, Type = typeof(List<ToyItemSugestaoDetalhes>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ToyItemSugestaoDetalhes>> ToyListaItemSugestaoCompra(int Empresa, int Revenda, int Sugestao)
        {
            try
            {
                ToySugestaoModulo modulo = new ToySugestaoModulo(Empresa, Revenda, Sugestao);
                var lstItens = modulo.GetToySugestao();
                return Ok(lstItens.itensSugestao);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        [HttpPost]
        [Route("IncluirToyItemSugestao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> IncluirToyItemSugestao(ToyItemSugestaoDetalhes ItemSugestao)
        {
            try
            {
                // The keys come from the posted body, so the empresa, revenda and sugestao fields
                // of ItemSugestao decide which suggestion is checked by PodeAlterar and then
                // changed.
                ToySugestaoModulo modulo = new ToySugestaoModulo(ItemSugestao.empresa, ItemSugestao.revenda, ItemSugestao.sugestao);
                var validaPodeAlterar = modulo.PodeAlterar();

                // A PodeAlterar count of 0 or 1 lets the insert run; 2 or more blocks it and the
                // whole collection becomes the 400 body, e.g. Count 1 inserts the item, Count 2
                // returns BadRequest without touching anything.
                if (validaPodeAlterar.Count <= 1)
                {
                    modulo.IncluirItemSugestao(ItemSugestao);
                    return Ok(string.Format("{0} inserido(a) com sucesso!", "Item Sugestão Selrozo"));
                }
                else
                    return BadRequest(validaPodeAlterar);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Update follows the same steps as insert: keys from the body, the PodeAlterar count gate,
        /// then AtualizarItemSugestao with the posted item.
        /// </summary>
        [HttpPut]
        [Route("AlterarToyItemSugestao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarToyItemSugestao(ToyItemSugestaoDetalhes ItemSugestao)
        {
            try
            {
                ToySugestaoModulo modulo = new ToySugestaoModulo(ItemSugestao.empresa, ItemSugestao.revenda, ItemSugestao.sugestao);
                var validaPodeAlterar = modulo.PodeAlterar();

                if (validaPodeAlterar.Count <= 1)
                {
                    modulo.AtualizarItemSugestao(ItemSugestao);
                    return Ok(string.Format("{0} alterado com sucesso!", "Item Sugestão Selrozo"));
                }
                else
                    return BadRequest(validaPodeAlterar);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        /// <summary>
        /// Single-item delete takes all keys from the route, runs the same PodeAlterar gate and
        /// then removes ItemEstoque through ExcluirItemSugestao.
        /// </summary>
        [HttpDelete]
        [Route("DeletarItemSugestaoCompra/{Empresa}/{Revenda}/{Sugestao}/{ItemEstoque}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletarItemSugestaoCompra(int Empresa, int Revenda, int Sugestao, int ItemEstoque)
        {
            try
            {
                ToySugestaoModulo modulo = new ToySugestaoModulo(Empresa, Revenda, Sugestao);
                var validaPodeAlterar = modulo.PodeAlterar();

                if (validaPodeAlterar.Count <= 1)
                {
                    modulo.ExcluirItemSugestao(ItemEstoque);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Item Sugestão Selrozo"));
                }
                else
                    return BadRequest(validaPodeAlterar);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        /// <summary>
        /// Bulk delete is a POST so the keys and the listaItemEstoque selection can travel in the
        /// request body.
        /// </summary>
        [HttpPost]
        [Route("DeletarListaItemSugestaoCompra")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletarListaItemSugestaoCompra(ToyItemSugestaoExclusao toyItemSugestaoExclusao)
        {
            try
            {
                ToySugestaoModulo modulo = new ToySugestaoModulo(toyItemSugestaoExclusao.empresa, toyItemSugestaoExclusao.revenda, toyItemSugestaoExclusao.sugestao);
                var validaPodeAlterar = modulo.PodeAlterar();

                if (validaPodeAlterar.Count <= 1)
                {

                    // This check runs only after PodeAlterar passes, so a blocked suggestion
                    // reports its PodeAlterar collection even when nothing was selected; an empty
                    // selection gets a 400 with the warning text built by Conexao and no delete is
                    // attempted.
                    if (toyItemSugestaoExclusao.listaItemEstoque.Count == 0)
                    {
                        return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Nenhum item foi selecionado para exclusão."));
                    }
                    modulo.ExcluirListaItemSugestao(toyItemSugestaoExclusao);

                    return Ok("Itens selecionados foram excluídos com sucesso!");
                }
                else
                    return BadRequest(validaPodeAlterar);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        /// <summary>
        /// Reads the item quantities of the suggestion through ToyItemSugestaoModulo, which is then
        /// returned unchanged as the 200 body.
        /// </summary>
        [HttpGet]
        [Route("GetToyItensSugestaoQuantidade/{Empresa}/{Revenda}/{Sugestao}")]
        [ProducesResponseType(200, Type = typeof(ToyItensSugestaoQuantidade))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyItensSugestaoQuantidade> GetToyItensSugestaoQuantidade(int Empresa, int Revenda, int Sugestao)
        {
            try
            {
                ToyItemSugestaoModulo modulo = new ToyItemSugestaoModulo(Empresa, Revenda, Sugestao);
                return Ok(modulo.GetToyItensSugestaoQuantidade());
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Quantity changes use ToySugestaoModulo with keys from the body and pass the same
        /// PodeAlterar count gate before AtualizarItensSugestaoQuantidade runs.
        /// </summary>
        [HttpPut]
        [Route("PutToyItensSugestaoQuantidade")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PutToyItensSugestaoQuantidade(ToyItensSugestaoQuantidade SugestaoItens)
        {
            try
            {
                ToySugestaoModulo modulo = new ToySugestaoModulo(SugestaoItens.empresa, SugestaoItens.revenda, SugestaoItens.sugestao);
                var validaPodeAlterar = modulo.PodeAlterar();

                if (validaPodeAlterar.Count <= 1)
                {
                    modulo.AtualizarItensSugestaoQuantidade(SugestaoItens);
                    return Ok(string.Format("{0} alterado com sucesso!", "Quantidade de Itens da Sugestão Selrozo"));
                }
                else
                    return BadRequest(validaPodeAlterar);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// POST with every input in the route and no body; unlike the other actions it has no
        /// Sugestao key and takes no PodeAlterar gate.
        /// </summary>
        [HttpPost]
        [Route("GetToySugestaoVerificaEmbalagem/{Empresa}/{Revenda}/{ItemEstoque}/{Quantidade}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GetToySugestaoVerificaEmbalagem(int Empresa, int Revenda, int ItemEstoque, int Quantidade)
        {
            try
            {
                // The module is built with 0 as Sugestao because the route carries none.
                ToyItemSugestaoModulo modulo = new ToyItemSugestaoModulo(Empresa, Revenda, 0);
                // Any return value of the check is not used here; the caller learns of a failed
                // check only through an exception mapped in the catch block, while success gives
                // 200 with an empty string.
                modulo.SugestaoVerificaEmbalagem(ItemEstoque, Quantidade);
                return Ok("");
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

    }
    
}
