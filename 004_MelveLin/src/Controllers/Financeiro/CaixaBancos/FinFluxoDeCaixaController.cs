/*
 * Serves the cash-flow screen: one action returns the data table, and three others return
 * refreshed opening balances in general, for cash accounts and for bank accounts. Every action
 * forwards its request model to the single FinFluxoDeCaixaModulo field and wraps the result in 200
 * OK. Each action catches its own failures and answers with the status from
 * ExceptionManager.RetornaMensagemDeErro, or 500 when that status is null.
 */
using MelveLin.Financeiro.Modulos;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Relatorios.Titulos;

namespace MelveLin.Controllers.Financeiro.CaixaBancos
{
    [Route(rota)]
    [ApiController]
    public class FinFluxoDeCaixaController : ControllerBase
    {
        /// <summary>
        /// Route combination drops the trailing slash, giving paths like
        /// Financeiro/FluxoDeCaixa/ObtemTabelaDeDados; unlike the namespace, the path has no
        /// CaixaBancos segment.
        /// </summary>
        private const string rota = "Financeiro/FluxoDeCaixa/";

        /// <summary>
        /// All four actions call this one field, and it is created again with each controller
        /// instance.
        /// </summary>
        private readonly FinFluxoDeCaixaModulo modulo = new();

		/// <summary>
		/// Obtém a tabela de dados do Fluxo de caixa
		/// </summary>
		/// <returns code="200" type="List<FinFluxoDeCaixaDadosResponseModel>">Lista de contas a receber e movimentações</returns>  
		/// <param name="request">Busca de dados do Fluxo de Caixa</param>	
		[AcceptVerbs("POST")]
        [Route("ObtemTabelaDeDados")]
        [ProducesResponseType(200, Type = typeof(List<FinFluxoDeCaixaDadosResponseModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FinFluxoDeCaixaDadosResponseModel>> ObtemTabelaDeDados(RelFluxoCaixaRequestModel request)
        {
            try
            {
                // With [ApiController], the complex request parameter is read from the JSON body
                // without an explicit [FromBody].
                return Ok(modulo.ObtemTabelaDeDados(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The mapper's status is kept when present, otherwise the response is 500 with the
                // mapped value as its body.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

		/// <summary>
		/// Atualiza os saldos iniciais
		/// </summary>
		/// <returns code="200" type="FinFluxoDeCaixaSaldosModel">saldos iniciais atualizados</returns> 
		[AcceptVerbs("POST")]
        [Route("ObtemSaldosAtualizados")]
        [ProducesResponseType(200, Type = typeof(FinFluxoDeCaixaSaldosModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinFluxoDeCaixaSaldosModel> ObtemSaldosAtualizados(RelFluxoCaixaAtualizaSaldosRequestModel request)
        {
            try
            {
                // The general balances, the cash-account balances and the bank balances each have
                // their own request and result models, so one can change without touching the
                // other two.
                return Ok(modulo.ObtemSaldosAtualizados(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

		/// <summary>
		/// Atualiza os saldos iniciais se for caixa
		/// </summary>
		/// <returns code="200" type="FinFluxoDeCaixaSaldosCaixaModel">saldos iniciais atualizados de caixas</returns> 
		[AcceptVerbs("POST")]
        [Route("ObtemSaldosAtualizadosCaixas")]
        [ProducesResponseType(200, Type = typeof(FinFluxoDeCaixaSaldosCaixaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinFluxoDeCaixaSaldosCaixaModel> ObtemSaldosAtualizadosCaixas(RelFluxoCaixaAtualizaSaldosCaixasRequestModel request)
        {
            try
            {
                // Forwards the cash-account request model to the same module used by the other
                // balance endpoints.
                return Ok(modulo.ObtemSaldosAtualizadosCaixas(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

		/// <summary>
		/// Atualiza os saldos iniciais de bancos
		/// </summary>
		/// <returns code="200" type="FinFluxoDeCaixaSaldosBancoModel">saldos iniciais atualizados de bancos</returns> 
		[AcceptVerbs("POST")]
        [Route("ObtemSaldosAtualizadosBancos")]
        [ProducesResponseType(200, Type = typeof(FinFluxoDeCaixaSaldosBancoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinFluxoDeCaixaSaldosBancoModel> ObtemSaldosAtualizadosBancos(RelFluxoCaixaAtualizaSaldosBancosRequestModel request)
        {
            try
            {
                // Bank balances go through their own module method and model pair, which is
                // separate from the cash-account path above.
                return Ok(modulo.ObtemSaldosAtualizadosBancos(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Same fallback to 500 as the other actions.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
	}
}
