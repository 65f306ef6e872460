/*
 * Exposes the AprovacaoFinanceiraProposta endpoints as POST actions. Each one builds a new module
 * inside its try, calls one method on it and wraps the result: Ok for data, File for PDFs. The
 * list query, single query, list PDF, additional data and checklist data all use
 * AprovacaoFinanceiraPropostasModulo, and only the checklist PDF uses ResponderQuestionarioModulo.
 * Because modules are built inside the try, a constructor failure gets the same error mapping as a
 * failed query, and no state survives between calls.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Faturamento.Modulo;
using System;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculo;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;
using MelveLin.CRM.Modulo;

namespace MelveLin.Controllers.Veiculos
{
    public partial class AprovacaoFinanceiraPropostasController
    {
        #region 1320
        /// <summary>
        /// Ok wraps the module's list as it is. Nothing in this action filters, sorts or pages it.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ConsultaAprovacaoFinanceiraProposta")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaAprovacaoFinanceiraPropostaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaAprovacaoFinanceiraPropostaModel>> ConsultaAprovacaoFinanceiraProposta(AprovacaoFinanceiraPropostasRequest request)
        {
            try
            {
                return Ok(new AprovacaoFinanceiraPropostasModulo().ConsultaAprovacaoFinanceiraProposta(request));
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // ?? 500 supplies the status when RetornaMensagemDeErro leaves it null. Every
                // catch in this file uses this same mapping.
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        /// <summary>
        /// Returns one ConsultaAprovacaoFinanceiraPropostaModel, the same type the list endpoint
        /// returns per item, selected by ConsultaUnicaAprovacaoFinanceiraPropostaRequest.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ConsultaUnicaAprovacaoFinanceiraProposta")]
        [ProducesResponseType(200, Type = typeof(ConsultaAprovacaoFinanceiraPropostaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultaAprovacaoFinanceiraPropostaModel> ConsultaUnicaAprovacaoFinanceiraProposta(ConsultaUnicaAprovacaoFinanceiraPropostaRequest request)
        {
            try
            {
                return Ok(new AprovacaoFinanceiraPropostasModulo().ConsultaUnicaAprovacaoFinanceiraProposta(request));
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }
        
        /// <summary>
        /// This takes the same request type as ConsultaAprovacaoFinanceiraProposta, so the PDF is
        /// printed from the same filter the list uses.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ImprimirFinanceiraProposta")]
        [ProducesResponseType(200, Type = (typeof(byte[])))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> ImprimirFinanceiraProposta(AprovacaoFinanceiraPropostasRequest request)
        {
            // The module's byte array is sent as it is. An empty array still produces a 200 file
            // response with an empty body.
            try
            {
                // File() sends the bytes as application/pdf with an attachment file name, so
                // browsers download the file instead of showing it. Compare ImprimirAtestadoAval,
                // which sends it inline.
                return File(new AprovacaoFinanceiraPropostasModulo().ImprimirFinanceiraProposta(request), "application/pdf", "ListaPropostas.pdf");
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        /// <summary>
        /// HttpPost with a template is the short form of the AcceptVerbs and Route pair used above.
        /// The path ConsultaDadosAdicionais is combined with any route set on the controller.
        /// </summary>
        [HttpPost("ConsultaDadosAdicionais")]
        [ProducesResponseType(200, Type = typeof(ConsultaDadosAdicionaisResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultaDadosAdicionaisResult> ConsultaDadosAdicionais(ConsultaDadosAdicionaisRequest request)
        {
            try
            {
                return Ok(new AprovacaoFinanceiraPropostasModulo().ConsultaDadosAdicionais(request));
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }
        #endregion

        #region 1321

        /// <summary>
        /// This region serves checklist data. Printing goes through ResponderQuestionarioModulo
        /// rather than AprovacaoFinanceiraPropostasModulo.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CheckListInfo")]
        [ProducesResponseType(200, Type = typeof(CheckListInfoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CheckListInfoResult> CheckListInfo(CheckListInfoRequest request)
        {
            try
            {
                return Ok(new AprovacaoFinanceiraPropostasModulo().CheckListInfo(request));
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        /// <summary>
        /// Takes ImprimeChecklistRequest, not CheckListInfoRequest, so the printed checklist is
        /// selected separately from the CheckListInfo data query.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ImprimeChecklist")]
        [ProducesResponseType(200, Type = (typeof(byte[])))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> ImprimeChecklist(ImprimeChecklistRequest model)
        {
            try
            {
                // The checklist PDF is built by the questionnaire module and downloaded as
                // CheckListVeiculo.pdf.
                return File(new ResponderQuestionarioModulo().ImprimeChecklist(model), "application/pdf", "CheckListVeiculo.pdf");
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // File is reached only after ImprimeChecklist has returned the whole byte array,
                // so a failure while building the PDF never sends partial content. The client gets
                // this mapped error status instead.
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        #endregion
    }
}
