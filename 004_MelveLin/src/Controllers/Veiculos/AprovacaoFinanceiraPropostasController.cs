/*
 * Serves the financial approval of vehicle proposals under
 * Veiculos/Atendimento/AprovacaoFinanceiraPropostas. Three POST lookups return SelRegistro
 * selection lists of resellers, salespeople and departments. Four PUT actions approve, reject or
 * change payments and financing. Each action hands its request body unchanged to a module, either
 * a new instance or, for departments, a static method, and wraps the outcome in a 200 response
 * holding the module's result or a fixed Portuguese message. Any exception goes through
 * ExceptionManager.RetornaMensagemDeErro instead.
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
    [Route("Veiculos/Atendimento/AprovacaoFinanceiraPropostas")]
    [ApiController]
    public partial class AprovacaoFinanceiraPropostasController : ControllerBase
    {

        #region 1320
        /// <summary>
        /// Lists resellers for selection; the filter body and the fixed arguments 1 and true are
        /// passed to GerRevendaModulo.SelRegistroRevenda as they stand.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda(SelRegistroGerRevendaModel pFiltro)
        {
            try
            {
                return Ok((new GerRevendaModulo()).SelRegistroRevenda(pFiltro, 1, true));
            }
            catch (Exception ex)
            {
                // The manager builds both the HTTP status and the error body. Returning
                // erroRetorno.Value keeps the BeltaroExceptionModel shape declared in
                // ProducesResponseType.
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the manager leaves StatusCode null, the ?? falls back to 500, so the client
                // never receives a status-less error.
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        /// <summary>
        /// Lists salespeople by reseller, always calling SelRegistroVendedorRevendas with false as
        /// its second argument.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedor(SelRegistroVendedorRevendasRequest parametros)
        {
            try
            {
                return Ok((new FatVendedorModulo()).SelRegistroVendedorRevendas(parametros, false));
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        /// <summary>
        /// Departments come from a static method on GerDepartamentoModulo, so unlike the other
        /// actions no module object is created; 2 is passed through as given.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(GerDepartamentoModuloSelRegistro pFiltro)
        {
            try
            {
                return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 2));
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        /// <summary>
        /// Approve-all and reject-all share one module method and one request type, and only the
        /// boolean differs: true here, false in RejeitarTodosPagamento. The declared 412 can only
        /// come from the catch, because success always returns 200.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AprovarTodosPagamento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AprovarTodosPagamento(AprovarRejeitarTodosPagamentoRequest request)
        {
            try
            {
                // The success message is sent only if this call returns without throwing; any
                // exception skips it and goes to the catch.
                new VeiPagamentoModulo().AprovarRejeitarTodosPagamento(request, true);

                return Ok("Aprovado com Sucesso!");
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        /// <summary>
        /// Mirrors AprovarTodosPagamento with false as the flag, so a change to
        /// AprovarRejeitarTodosPagamentoRequest affects both routes.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("RejeitarTodosPagamento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RejeitarTodosPagamento(AprovarRejeitarTodosPagamentoRequest request)
        {
            try
            {
                new VeiPagamentoModulo().AprovarRejeitarTodosPagamento(request, false);

                return Ok("Rejeitado com Sucesso!");
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }
        /// <summary>
        /// Unlike the bulk routes, no 412 is declared here, but the catch still returns whatever
        /// status the manager picks.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraAprovacaoPagamento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraAprovacaoPagamento(AlteraAprovacaoPagamentoRequest request)
        {
            try
            {
                // The controller adds no checks of its own; the confirmation text is fixed and
                // does not describe what the module changed.
                new VeiPagamentoModulo().AlteraAprovacaoPagamento(request);
                return Ok("Pagamento alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }
        /// <summary>
        /// Follows the same pattern as AlteraAprovacaoPagamento, forwarding the whole
        /// AlteraFinanciamentoRequest to VeiPagamentoModulo.AlteraFinanciamento.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraFinanciamento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraFinanciamento(AlteraFinanciamentoRequest request)
        {
            try
            {
                new VeiPagamentoModulo().AlteraFinanciamento(request);
                return Ok("Financiamento alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        #endregion

    }
}
