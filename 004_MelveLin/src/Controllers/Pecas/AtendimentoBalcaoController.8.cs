/*
 * Handles counter-attendance requests about purchase providências for items without stock, the
 * questions to ask before changing a transaction, and authorization requests for transfer or
 * return transactions. Each action calls the atendimentoBalcao module and turns any exception into
 * a status and body via ExceptionManager. It uses GetValueOrDefault(500), so a missing status
 * becomes 500.
 */
using System;
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas
{
    public partial class AtendimentoBalcaoController
    {
        /// <summary>
        /// Success always answers 200 with the module's string. The declared 208 confirmation
        /// dialog can therefore only reach the client through the exception mapping in the catch
        /// block.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbaGeral/SolicitaProvidencia")]
        [HttpPost]
        public ActionResult<string> SolicitarProvidencia(ProvidenciaItemAtendimentoModel item)
        {
            try
            {
                // The origin text BALCAO and the arguments false, 1 and true are fixed for this
                // endpoint. Only the item comes from the caller.
                var ret = atendimentoBalcao.SolicitaProvidenciaParaItemSemEstoque(item, "BALCAO", false, 1, true);

                return Ok(ret);
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbaGeral/AlterarProvidencia")]
        [HttpPost]
        public ActionResult<string> AlterarProvidencia(ProvidenciaItemAtendimentoModel item)
        {
            try
            {
                atendimentoBalcao.AlteraProvidenciaDeCompra(item);
                // The success text is fixed and is sent whenever AlteraProvidenciaDeCompra returns
                // without throwing.
                return Ok("Nova providência criada com sucesso!");
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(List<BeltaroDialogConfirmationModel>))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("PerguntasAoAlterarTransacao")]
        [HttpPost]
        public ActionResult<List<BeltaroDialogConfirmationModel>> PerguntasAoAlterarTransacao(TransacaoModel model)
        {
            try
            {
                // The module returns the list of confirmation dialogs for the transaction change.
                // An empty list is still sent as a 200, just with no questions in it.
                return Ok(atendimentoBalcao.ObterPerguntasParaAlterarTransacao(model));
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbaGeral/Transacao/SolicitaAutorizacao")]
        [HttpPost]
        public ActionResult<string> SolicitaAutorizacao(TransacaoModel model)
        {
            try
            {
                // This only requests authorization. The text returned tells the user to wait for a
                // manager's approval, so a 200 does not mean the transfer or return is already
                // allowed.
                atendimentoBalcao.SolicitaAutorizacaoTransferenciaDevolucao(model);

                return Ok("Solicitação enviada! Aguarde a aprovação do gerente.");
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }
    }
}
