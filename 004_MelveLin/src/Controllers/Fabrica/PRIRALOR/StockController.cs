/*
 * Exposes HTTP endpoints over StockModulo for stock situation references and stock sending. It
 * lists and adds reference entries, maps a situation string to an integer reference, and triggers
 * sending stock data with no request input. A new module is built for each call, so nothing is
 * kept between requests. Errors are caught in each action and mapped by
 * ExceptionManager.RetornaMensagemDeErro to a status code, 500 by default, and a body.
 */
using MelveLin.DTO.Models.Fabrica.PRIRALOR;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Stock;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.PRIRALOR.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveLin.Controllers.Fabrica.PRIRALOR
{
    /// <summary>
    /// Routes resolve under Fabrica/PRIRALOR/Stock. A new StockModulo is created on every call.
    /// </summary>
    [Route("Fabrica/PRIRALOR/[controller]")]
    [ApiController]
    public class StockController : ControllerBase
    {
        [HttpGet]
        [Route("ListagemReferenciaSituacaoEstoque")]
        [ProducesResponseType(200, Type = typeof(ReferenciaValorDescricaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ListagemReferenciaSituacaoEstoque()
        {
            // The listing is synchronous, and whatever collection the module returns is placed in
            // the Ok body.
            try
            {
                StockModulo stockModulo = new StockModulo();
                return Ok(stockModulo.ListagemReferenciaSituacaoEstoque());
            }
            catch (Exception exception)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }
        }

        [HttpPost]
        [Route("AdicionaReferenciaSituacaoEstoque")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AdicionaReferenciaSituacaoEstoque(int priralorSituacao, string referencia)
        {
            try
            {
                StockModulo stockModulo = new StockModulo();
                return Ok(stockModulo.AdicionaReferenciaSituacaoEstoque(priralorSituacao, referencia));
            }
            catch (Exception exception)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }
        }

        /// <summary>
        /// Declared as POST, yet situacao still comes from the query string because it is a simple
        /// type; the awaited module call yields the integer reference for it.
        /// </summary>
        [HttpPost]
        [Route("RetornaReferenciaSituacaoVeiculo")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult<int>> GetReferenciaSituacaoVeiculo(string situacao)
        {
            try
            {
                var response = await new StockModulo().GetReferenciaSituacaoVeiculo(situacao);
                return Ok(response);
            }
            catch (Exception exception)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }
        }

        /// <summary>
        /// Requires no input: the module gathers and sends the stock data itself, and its
        /// ResponseModel holding a list of MessageReturnStockApiModel entries is returned
        /// unchanged.
        /// </summary>
        [HttpPost]
        [Route("EnviaInformacoesEstoque")]
        [ProducesResponseType(200, Type = typeof(List<MessageReturnStockApiModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public async Task<ActionResult<ResponseModel<List<MessageReturnStockApiModel>>>> SendStockDataToPRIRALOR()
        {
            try
            {
                var response = await new StockModulo().SendStockDataToPRIRALOR();
                return Ok(response);
            }
            catch (Exception exception)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(msgErro.StatusCode ?? 500, msgErro.Value);
            }
        }
    }
}
