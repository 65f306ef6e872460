/*
 * Handles entry note steps over HTTP by passing each request to a new
 * FatApplicationMovimentoCapaModulo and returning its result with 200. Only
 * ExecuteNFEntradaImportar2 reshapes its input, turning a form post into the LerXmlModel the
 * module expects. Every action catches all exceptions and returns the status and body chosen by
 * ExceptionManager.RetornaMensagemDeErro, using 500 when none is set. Each call gets its own
 * module instance, so no module instance state links steps such as TotalizaCgi and ConsolidaCgi.
 */
using System;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulo;
using MelveLin.Parcerias.Modulo;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using MelveLin.Financeiro.Modulo;
using MelveLin.Seguranca.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Application.Faturamento.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.SisLog.Modulo;

namespace MelveLin.Controllers.Pecas.Transacoes.Entradas
{
    public partial class NotasEntradaController
    {
        /// <summary>
        /// HttpPost with a template sets both the verb and the route, with no separate Route
        /// attribute. The 412 listed can only come from the catch, because success always returns
        /// Ok.
        /// </summary>
        [HttpPost("ImportarItensNotaTransferenciaFinal")]
        [ProducesResponseType((int)200, Type = typeof(ImportarItensNotaTransferenciaFinalResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImportarItensNotaTransferenciaFinalResult> ImportarItensNotaTransferenciaFinal(SelRegistroImportarItensNotaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().ImportarItensNotaTransferenciaFinal(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                // The ?? 500 keeps a mapped code such as 412 and uses 500 only when the mapping
                // left StatusCode null.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPost("InputVisiveisNotasEntrada")]
        [ProducesResponseType((int)200, Type = typeof(InputVisiveisNotasEntradaModel))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InputVisiveisNotasEntradaModel> InputVisiveisNotasEntrada(InputVisiveisNotasEntradaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().InputVisiveisNotasEntrada(request));                
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// TotalizaCgi and ConsolidaCgi both return an NfEntradaCgiModel but call differently named
        /// module methods, ExecuteTotalizaCgi and ExecuteConsolidaCgi. A 208 confirmation reaches
        /// the client only through the catch.
        /// </summary>
        [HttpPost("TotalizaCgi")]
        [ProducesResponseType((int)200, Type = typeof(NfEntradaCgiModel))]
        [ProducesResponseType((int)208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<NfEntradaCgiModel> TotalizaCgi(TotalizaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().ExecuteTotalizaCgi(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPost("ConsolidaCgi")]
        [ProducesResponseType((int)200, Type = typeof(NfEntradaCgiModel))]
        [ProducesResponseType((int)208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<NfEntradaCgiModel> ConsolidaCgi(ConsolidaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().ExecuteConsolidaCgi(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPost("AbreCondPagamento")]
        [ProducesResponseType((int)200, Type = typeof(CondPagtoNotaEntradaResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CondPagtoNotaEntradaResult> AbreCondPagamento(CondPagtoNotaEntradaRequest request)
        {
            try
            {
                // The action name AbreCondPagamento differs from the module method it calls,
                // CondPagtoNotaEntrada, so trace it by the module name.
                return Ok(new FatApplicationMovimentoCapaModulo().CondPagtoNotaEntrada(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// [FromForm] binds from a form post. The XML file and the other fields therefore arrive as
        /// form parts, and EntradasImportacao arrives as JSON text rather than as an object.
        /// </summary>
        [HttpPost("ExecuteNFEntradaImportar2")]
        [ProducesResponseType((int)200, Type = typeof(NfEntradaCgiModel))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<NfEntradaCgiModel> ExecuteNFEntradaImportar2([FromForm] LerXmlModel2 request)
        {
            try
            {
                // Copies Empresa, Revenda, Usuario and ArquivoXML as they are, and deserializes
                // EntradasImportacao with System.Text.Json default options, which match property
                // names case-sensitively. A null string throws ArgumentNullException and malformed
                // JSON throws JsonException, and both end in the catch. The text null yields a
                // null EntradasImportacao.
                return Ok(new FatApplicationMovimentoCapaModulo().ExecuteNFEntradaImportar(new LerXmlModel() { Empresa = request.Empresa, Revenda = request.Revenda, Usuario = request.Usuario, ArquivoXML = request.ArquivoXML, EntradasImportacao = System.Text.Json.JsonSerializer.Deserialize<EntradasImportaNfe>(request.EntradasImportacao) }));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The action is declared as a non-generic ActionResult. The string documented for 200 is
        /// whatever the module's IncluirItem returns, sent through Ok unchanged.
        /// </summary>
        [HttpPost("IncluirItem")]
        [ProducesResponseType((int)200, Type = typeof(string))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult IncluirItem(IncluirItemRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().IncluirItem(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
