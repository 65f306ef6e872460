/*
 * Routes financial title operations under the fixed path Titulos to module classes: title lookup,
 * plan variation and advance postings, renegotiation preview, execution, undo and search, advance
 * settlement for proposals, cashier and reseller record selection, and PDF password protection.
 * Each action is a try/catch around one module call and answers with its result, an empty 200, or
 * 204. There are two error paths. Most actions hand the exception to ExceptionManager, which
 * supplies status and body with 500 as fallback. The plan variation and advance posting actions
 * always answer 400 with a user-message list from Conexao.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Responses;
using MelveLin.DTO.Results.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using MelveLin.Modulos.Financeiro.Caixa;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.Geral.Modulos;

#nullable disable

namespace MelveLin.Controllers.Financeiro.Titulos
{
    [Route("Titulos")]
    [ApiController]
    public class TitulosController : ControllerBase
    {
        /// <summary>
        /// Both are rebuilt for each request along with the controller; FinanceiroModulo is used
        /// only by the plan variation action and LancamentoSaldoModulo only by the advance posting
        /// action.
        /// </summary>
        private FinanceiroModulo financeiro = new FinanceiroModulo();
        private LancamentoSaldoModulo LancamentoSaldo = new LancamentoSaldoModulo();
        /// <summary>
        /// Shared by the title lookup, renegotiation, advance, settlement and PDF actions.
        /// </summary>
        private readonly FinTituloModulo finTituloModulo = new FinTituloModulo();

        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [AcceptVerbs("POST")]
        [Route("ConsultarTitulos")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaTituloResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaTituloResult>> ConsultarTitulos(ConsultaTituloRequest model)
        {
            try
            {
                return Ok(finTituloModulo.ConsultaTitulo(model));
            }
            catch (Exception e)
            {
                // ExceptionManager decides the status and body here and in the actions below that
                // use it; when it gives no status, 500 is sent.
                var objectResultErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResultErro.StatusCode ?? 500, objectResultErro.Value);
            }
        }

        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [AcceptVerbs("POST")]
        [Route("LancarVariacaoPlano")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(string))]
        public ActionResult VariacaoPlanoPost(VariacaoPlanoModel variacaoPlano)
        {
            try
            {
                // The variation is saved before the success text is built, so if
                // GravaVariacaoPlano throws, no success message goes out and the catch answers
                // instead.
                financeiro.GravaVariacaoPlano(variacaoPlano);

                // Always yields the same confirmation naming "Variação/correção"; nothing from the
                // request appears in it.
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Variação/correção"));
            }
            catch (Exception e)
            {
                // Unlike the ExceptionManager path, every failure here becomes 400 with the list
                // of user-facing messages that Conexao extracts from the exception, whatever the
                // exception type.
                List<string> mensagensErro = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, mensagensErro);
            }
        }

        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [AcceptVerbsAttribute("POST")]
        [Route("LancarAdiantamento")]
        [ProducesResponseType(200, Type = typeof(LancamentoSaldoResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        public ActionResult<LancamentoSaldoResponse> AdicionarLancamentoSaldo(LancamentoSaldoModel request)
        {
            try
            {
                return Ok(LancamentoSaldo.PostLancamentoSaldo(request));
            }
            catch (Exception e)
            {
                // Uses the same 400-only mapping as the plan variation action, so a failure while
                // posting an advance never yields a 500.
                var mensagensErro = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, mensagensErro);
            }
        }

        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [AcceptVerbs("POST")]
        [Route("SelRegistroRevendaSelect")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevendaSelect(GerRevendaModulo pFiltro)
        {
            try
            {
                // The bound pFiltro is itself a GerRevendaModulo used as the filter; a separate
                // new instance performs the lookup, with 0 passed as the second argument.
                var gerDominioNegocioModulo = new GerRevendaModulo();
                return Ok(gerDominioNegocioModulo.SelRegistroGerRevenda(pFiltro, 0));
            }
            catch (Exception e)
            {
                var objectResultErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResultErro.StatusCode ?? 500, objectResultErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("DesfazRenegociacao")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult DesfazRenegociacao(DesfazRenegociacaoRequest Titulo)
        {
            try
            {
                // The undo returns no value, so success is an empty 200 response.
                finTituloModulo.DesfazRenegociacao(Titulo);

                return Ok();
            }
            catch (Exception e)
            {
                var objectResultErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResultErro.StatusCode ?? 500, objectResultErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PreVisualizarRenegociacao")]
        [ProducesResponseType(200, Type = typeof(List<FinTituloModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult PreVisualizaRenegociacao(FinRenegociacaoFinanceiraRequest Payload)
        {
            try
            {
                // Takes the same request type as RenegociacaoFinanceira and returns a list of
                // FinTituloModel; it calls a separate module method from the one
                // RenegociacaoFinanceira uses.
                return Ok(finTituloModulo.PreVisualizaRenegociacao(Payload));
            }
            catch (Exception e)
            {
                var objectResultErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResultErro.StatusCode ?? 500, objectResultErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("RenegociacaoFinanceira")]
        [ProducesResponseType(200, Type = typeof(long))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<long> RenegociacaoFinanceira(FinRenegociacaoFinanceiraRequest Payload)
        {
            try
            {
                // The long converts implicitly to ActionResult<long>, which the framework sends as
                // a 200 body, so no Ok wrapper is needed; the catch still goes through the general
                // error path.
                return finTituloModulo.RenegociacaoFinanceira(Payload);
            }
            catch (Exception e)
            {
                var objectResultErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResultErro.StatusCode ?? 500, objectResultErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("BuscaRenegociacoes")]
        [ProducesResponseType(200, Type = typeof(List<RenegociacaoTituloConsultaResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult BuscaRenegociacoes(RenegociacaoFinanceiraConsultaRequest Payload)
        {
            try
            {
                return Ok(finTituloModulo.BuscaRenegociacoes(Payload));
            }
            catch (Exception e)
            {
                var objectResultErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResultErro.StatusCode ?? 500, objectResultErro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("SelRegistroCaixa/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroCaixa(int empresa, int revenda)
        {
            try
            {
                // A new CaixaModulos is built for each call. empresa and revenda come from the
                // path; for example, GET Titulos/SelRegistroCaixa/1/2 passes empresa 1 and revenda
                // 2.
                var caixaModulos = new CaixaModulos();
                return Ok(caixaModulos.SelRegistroCaixa(empresa, revenda));
            }
            catch (Exception e)
            {
                var objectResultErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResultErro.StatusCode ?? 500, objectResultErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("BuscaAdiantamentosProposta")]
        [ProducesResponseType(200, Type = typeof(List<AdiantamentosPropostasFIModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AdiantamentosPropostasFIModel>> BuscaAdiantamentosProposta(List<AdiantamentoFIResponse> Propostas)
        {
            try
            {
                // The whole body list is passed to the module in one call, and the module returns
                // a list of AdiantamentosPropostasFIModel.
                return Ok(finTituloModulo.BuscaAdiantamentosProposta(Propostas));
            }
            catch (Exception e)
            {
                var objectResultErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResultErro.StatusCode ?? 500, objectResultErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("RealizaBaixaAdiantamentoFI")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RealizaBaixaAdiantamentoFI(RealizaBaixaAdiantamentoFIRequest Payload)
        {
            try
            {
                finTituloModulo.RealizaBaixaAdiantamentoFI(Payload);
                // Success is 204 with no body, once the settlement call returns without throwing.
                return NoContent();
            }
            catch (Exception e)
            {
                var objectResultErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResultErro.StatusCode ?? 500, objectResultErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ProtegePdfComSenha")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ProtegePdfComSenha(ProtegePdfComSenhaModel Payload)
        {
            try
            {
                // ArquivoPdf and Senha are passed to the module as separate arguments. The
                // module's string result converts implicitly to ActionResult<string> and is sent
                // as a 200 body.
                return finTituloModulo.ProtegePdfComSenha(Payload.ArquivoPdf, Payload.Senha);
            }
            catch (Exception e)
            {
                var objectResultErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResultErro.StatusCode ?? 500, objectResultErro.Value);
            }
        }
    }
}
