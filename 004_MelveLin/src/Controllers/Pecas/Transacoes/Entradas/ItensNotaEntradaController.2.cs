/*
 * Exposes one POST endpoint, ItemEstoquePubExit, which passes the request to a new
 * FatApplicationMovimentoItemModulo and returns its result as 200. Any exception goes to
 * ExceptionManager.RetornaMensagemDeErro, which picks the status code and body, with 500 when it
 * gives no code.
 */
using System;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Application.Faturamento.Modulo;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Pecas.Transacoes.Entradas
{
    public partial class ItensNotaEntradaController
    {
        [HttpPost("ItemEstoquePubExit")]
        [ProducesResponseType(200, Type = typeof(ItemEstoquePubExitResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ItemEstoquePubExitResult> ItemEstoquePubExit(ItemEstoquePubExitRequest request)
        {
            try
            {
                // The same stateless pattern applies here. Any inventory lookup happens inside the
                // module for this request only.
                return Ok(new FatApplicationMovimentoItemModulo().ItemEstoquePubExit(request));
            }
            catch (Exception ex)
            {
                var elx = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When RetornaMensagemDeErro leaves StatusCode null, ?? picks 500. A code it does
                // set, such as 412, is passed through unchanged.
                return StatusCode(elx.StatusCode ?? 500, elx.Value);
            }
        }
    }
}
