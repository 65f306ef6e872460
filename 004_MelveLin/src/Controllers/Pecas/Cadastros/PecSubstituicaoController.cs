/*
 * Serves the HTTP POST endpoints behind a part-substitution screen: querying stock items, looking
 * up tax codes, validating and performing a substitution, and filling the modal's transaction and
 * department pick lists. Each action passes its bound request straight to a module call and
 * returns the result as 200 OK. Any exception is turned by ExceptionManager.RetornaMensagemDeErro
 * into a status code and body. Stock work goes through the one PecItemEstoqueModulo field, while
 * the transaction and department lookups call their own modules. The validate, modal-info and
 * perform endpoints all take the same RealizaSubstituicaoPecasRequest shape.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// Every action below sits under this route prefix, and [ApiController] binds complex
    /// parameters from the request body and answers invalid model state with 400 before the action
    /// runs.
    /// </summary>
    [Route("Pecas/Cadastro/Substituicao")]
    [ApiController]
    public class PecSubstituicaoController : ControllerBase
    {
        /// <summary>
        /// Built together with the controller, so under ASP.NET Core's default per-request
        /// controller activation each request works with its own module instance.
        /// </summary>
        private readonly PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();

        #region Consulta Substituição

        [Route("ConsultaItemEstoque")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaPecItemEstoqueSubstituicaoResponse>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<ConsultaPecItemEstoqueSubstituicaoResponse>> ConsultaPecItemEstoquePreAtualiza(ConsultaPecItemEstoqueSubstituicaoResquest request)
        {
            try
            {
                // The URL comes from the Route attribute ("ConsultaItemEstoque"), not from the
                // method name, so renaming the method does not change the endpoint clients call.
                return Ok(this.pecItemEstoqueModulo.ConsultaSubstituicao(request));
            }
            catch (Exception ex)
            {
                // The exception manager's result carries a nullable status code; when it sets
                // none, 500 is used, and when it sets one, for example 412, that code is returned
                // with its Value as the body.
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode.GetValueOrDefault(500), resultError.Value);
            }
        }

        [Route("SelPecCodigoTributacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<SelRegistro> SelPecCodigoTributacao(SelPecCodigoTributacaoModel selCodigoTributacao)
        {
            try
            {
                // Tax-code lookup also lives on the stock-item module; the SelRegistro it returns
                // is sent back unchanged.
                return Ok(pecItemEstoqueModulo.SelPecCodigoTributacao(selCodigoTributacao));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode.GetValueOrDefault(500), resultError.Value);
            }
        }

        [Route("ValidaSubstituicaoPecas")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<bool> ValidaSubstituicaoPecas(RealizaSubstituicaoPecasRequest request)
        {
            try
            {
                // A false validation result still comes back as 200 with false in the body; only
                // an exception produces a different status.
                return Ok(this.pecItemEstoqueModulo.ValidaSubstituicaoPecas(request));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode.GetValueOrDefault(500), resultError.Value);
            }
        }

        [Route("RetornaInformacoesModalSubstituicaoPecas")]
        [ProducesResponseType(200, Type = typeof(RetornaInformacoesModalSubstituicaoPecasResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<RetornaInformacoesModalSubstituicaoPecasResult> RetornaInformacoesModalSubstituicaoPecas(RealizaSubstituicaoPecasRequest request)
        {
            try
            {
                // Takes the same request type as the validate and perform endpoints, so fields
                // added to that request affect all three.
                return Ok(this.pecItemEstoqueModulo.RetornaInformacoesModalSubstituicaoPecas(request));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode.GetValueOrDefault(500), resultError.Value);
            }
        }

        /// <summary>
        /// Only 200 and 500 are declared, but the catch below still forwards whatever status the
        /// exception manager chooses.
        /// </summary>
        [Route("SelRegistroTransacaoSaidaModalSubstituicao")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTransacaoSaidaModalSubstituicao(BuscaSelRegistro filtro)
        {
            try
            {
                // A new transaction-type module is created per call; the fixed 21 passed here is
                // the only difference from the entry lookup below, which passes 22.
                return Ok(new FatTipoTransacaoModulo().SelRegistroTipoTransacao(filtro, 21, false));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode.GetValueOrDefault(500), resultError.Value);
            }
        }

        [Route("SelRegistroTransacaoEntradaModalSubstituicao")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTransacaoEntradaModalSubstituicao(BuscaSelRegistro filtro)
        {
            try
            {
                // Same lookup as the exit endpoint above, distinguished only by passing 22 instead
                // of 21.
                return Ok(new FatTipoTransacaoModulo().SelRegistroTipoTransacao(filtro, 22, false));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode.GetValueOrDefault(500), resultError.Value);
            }
        }

        [Route("SelregistroDepartamentoModalSubstituicao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult SelregistroDepartamentoModalSubstituicao(GerDepartamentoModuloSelRegistro model)
        {
            try
            {
                // Static call with the fixed arguments 11 and false; the untyped ActionResult
                // return means the response shape is documented only through the
                // ProducesResponseType attribute.
                return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(model, 11, false));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode.GetValueOrDefault(500), resultError.Value);
            }
        }

        [Route("RealizaSubstituicaoPeca")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<string> RealizaSubstituicaoPeca(RealizaSubstituicaoPecasRequest request)
        {
            try
            {
                // The string returned by the module becomes the 200 response body.
                return Ok(this.pecItemEstoqueModulo.RealizaSubstituicaoPeca(request));
            }
            catch (Exception ex)
            {
                var resultError = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultError.StatusCode.GetValueOrDefault(500), resultError.Value);
            }
        }

        #endregion Consulta Substituição

    }
}
