/*
 * Handles the payment steps of a vehicle negotiation proposal, all delegated to the controller's
 * manutencaoPropostaModulo: loading the financing screen, checking a payment, and inserting or
 * updating a payment. Insert and update share InsereAlteraVeiPagamentoFAA and differ only in the
 * letter they pass, 'I' or 'U'. Each action maps exceptions through RetornaMensagemDeErro, using
 * 500 when it gives no status.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Interfaces;
using MelveLin.Modulos.Faturamento;
using MelveLin.Recapagem.Modulos;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using SelRegistro = MelveLin.Utils.CNPComponentes.SelRegistro;

namespace MelveLin.Controllers.FluxoAtendimento
{
    public partial class NegociacoesRecepcaoVeiculosFAAController
    {
        #region Pagamento

        /// <summary>
        /// Served at ObterTelaFinanciamentoProposta rather than the method name. The model comes
        /// from the body and the module's result is returned unchanged.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterTelaFinanciamentoProposta")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(TelaFinanciamentoPropostaResult))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<TelaFinanciamentoPropostaResult> TelaFinanciamentoProposta([FromBody] TelaFinanciamentoPropostaRequest model)
        {
            try
            {

                return Ok(manutencaoPropostaModulo.TelaFinanciamentoProposta(model));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ValidaVeiPagamento/{modelo}/{tipo}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<bool> ValidaVeiPagamento([FromBody] VeiPagamentoFAAModel model, string modelo, char tipo)
        {
            try
            {
                // AlteraPagamentos runs with the last argument false, and its result is ignored.
                // Success is reported as true, so a rejected payment shows up only as an exception
                // mapped in the catch. tipo and modelo are passed in the reverse of their route
                // order.
                manutencaoPropostaModulo.AlteraPagamentos(model, tipo, modelo, false);
                return Ok(true);
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Exposed as InserirVeiPagamentoResumido, while the method is named InserirVeiPagamentoF.
        /// dataProcessamento is optional and reaches the module as null when absent.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("InserirVeiPagamentoResumido")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(VeiPagamentoFaaResponse))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<VeiPagamentoFaaResponse> InserirVeiPagamentoF(VeiPagamentoFAAModel model, DateTime? dataProcessamento)
        {
            try
            {
                // The letter 'I' is the only difference from AlteraVeiPagamentoF, which passes 'U'
                // to the same method, so both actions return the same VeiPagamentoFaaResponse
                // shape.
                return Ok(manutencaoPropostaModulo.InsereAlteraVeiPagamentoFAA(model, 'I', dataProcessamento));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraVeiPagamentoF")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(VeiPagamentoFaaResponse))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<VeiPagamentoFaaResponse> AlteraVeiPagamentoF(VeiPagamentoFAAModel model, DateTime? dataProcessamento)
        {
            try
            {
                // 'U' goes to the shared InsereAlteraVeiPagamentoFAA with the same model and
                // optional dataProcessamento as the insert action. This action is reached by PUT
                // instead of POST.
                return Ok(manutencaoPropostaModulo.InsereAlteraVeiPagamentoFAA(model, 'U', dataProcessamento));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        #endregion
    }
}
