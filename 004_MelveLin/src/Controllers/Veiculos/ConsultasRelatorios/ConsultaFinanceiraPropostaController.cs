/*
 * Exposes HTTP endpoints under Veiculos/ConsultasRelatorios/ConsultaFinanceiraProposta for the
 * financial query of vehicle proposals. They cover listing proposals, menu permission checks,
 * proposal comments, department and dealership lookups, payment-condition changes and financial
 * approval. Apart from the exit-authorization action, each action hands its bound input to a
 * module and wraps the result in a 200 Ok. The controller adds no logic beyond building a filter
 * or passing fixed arguments. Most calls go through the one ConsultaFinanceiraPropostaModulo
 * field, while lookups and comments create GerRevendaModulo or VeiPropostaModulo per call or use
 * static members. Actions with their own try/catch turn any exception into a status and body from
 * ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Filters;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos.ConsultasRelatorios
{
    /// <summary>
    /// The class-level DefaultExceptionHandler filter handles errors from the actions that have no
    /// try/catch of their own, such as the HttpGetBeltaro and HttpPostBeltaro actions.
    /// </summary>
    [Route("Veiculos/ConsultasRelatorios/ConsultaFinanceiraProposta")]
    [ApiController, TypeFilter(typeof(DefaultExceptionHandler))]
    public class ConsultaFinanceiraPropostaController : MelveLinControllerBase<ConsultaFinanceiraPropostaController>
    {
       /// <summary>
       /// One module instance is created with the controller and serves the listing, permission,
       /// payment-condition and approval actions. InicializaTela does not use it; it calls the
       /// static InicializaTela of the same class instead.
       /// </summary>
       readonly ConsultaFinanceiraPropostaModulo modulo = new();
       [HttpPost("InicializaTela")]
       [ProducesResponseType(200, Type = typeof(ConFinPropostaIniTelaResponseModel))]
       [ProducesResponseType(412, Type = typeof(string))]
       [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
       public ActionResult<ConFinPropostaIniTelaResponseModel> InicializaTela(ConFinPropostaIniTelaRequesModel request)
        {
            try
            {
                return Ok(ConsultaFinanceiraPropostaModulo.InicializaTela(request));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the caught exception to a status and a body value.
                // When it gives no status, the ?? makes it 500, so an exception left without a
                // code still returns 500 with exception.Value as the body. The other catch blocks
                // in this controller use the same mapping.
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpGetBeltaro("ValidaPermissoesMenuProposta/{situacao}/{usuario}")]
       public ActionResult<List<ValidaPermissoesMenuPropostaResult>> ValidaPermissoesMenuProposta(char situacao, int usuario)
        {
            // Both values come from path segments and go to the module unchanged. Its list is
            // returned as the 200 body.
            return Ok(modulo.ValidaPermissoesMenuProposta(situacao, usuario));
        }

        [HttpPost("ListarPropostas")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaFinanceiraPropostaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaFinanceiraPropostaModel>> ListarPropostas(ConsultaPropostaRequestModel request)
        {
            try
            {
                // A fresh VeiAvaliacaoModulo is handed to ListarPropostas on every call, so the
                // listing receives that helper from the caller rather than from a field.
                return Ok(modulo.ListarPropostas(request, new VeiAvaliacaoModulo()));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpGet("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(int empresa, int revenda, string departamentos)
        {
            try
            {
                // Builds a multi-selection filter in which Selecionados carries the departamentos
                // query string unchanged and MutiplaEscolha is set to true.
                GerDepartamentoModuloSelRegistro pFiltro = new GerDepartamentoModuloSelRegistro
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    MutiplaEscolha = true,
                    Selecionados = departamentos
                };

                // The second argument 2 is a fixed value sent with every call.
                // ConsultaPropostasFIController calls the same static method with the filter
                // alone.
                return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 2));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevenda(SelRegistroEmpresaRevendaUsuarioRequest Filtro)
        {
            try
            {
                GerRevendaModulo geral = new GerRevendaModulo();
                
                // Only Filtro varies with the request; the three trailing arguments are constants
                // that are the same on every call. The action is served at route
                // SelRegistroRevenda, not under its method name.
                return Ok(geral.SelRegistroBuscaEmpresaRevendaUsuario(Filtro, 93910, true, 1));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("AtualizarComentario")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<String> AtualizarComentario (VeiPropostaComentarioModel RegistroAtual)
        {
            try
            {
                VeiPropostaModulo Modulo = new VeiPropostaModulo();
                // A new VeiPropostaModulo is created per call, and the string returned by
                // AtualizarComentario becomes the 200 body.
                return Ok(Modulo.AtualizarComentario(RegistroAtual));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpGetBeltaro("RetornaComentario/{empresa}/{revenda}/{proposta}")]
        public ActionResult<String> RetornaComentario(int empresa, int revenda, int proposta)
        {
            VeiPropostaModulo Modulo = new VeiPropostaModulo();
            // Reads the comment of one proposal, keyed by empresa, revenda and proposta from the
            // path, without a try/catch of its own.
            return Ok(Modulo.RetornaComentario(empresa, revenda, proposta));
        }

        [HttpPost("SelRegistroRevendaComMarcaDaProposta")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevendaComMarcaDaProposta(SelRegistroRevendaMarcaModel pFiltro)
        {
            try
            {
                GerRevendaModulo geral = new GerRevendaModulo();

                // The filter from the request body goes unchanged to SelRegistroRevendaComMarca.
                return Ok(geral.SelRegistroRevendaComMarca(pFiltro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        #region CondicaoPagamento
        //*************** Condição de Pagamento ****************

        [HttpPostBeltaro("InicializaModalCondicaoPagamento")]
        public ActionResult<InicializaCondicaoPagamentoPropostasResult> InicializaModalCondicaoPagamento(InicializaCondicaoPagamentoPropostasRequest request)
        {
            // Returns the data that opens the payment-condition modal, taken from the module's
            // InicializaAlteraFormaPagamento.
            return Ok(modulo.InicializaAlteraFormaPagamento(request));
        }

        [HttpPostBeltaro("ValidaAlteracaoCondicaoPagamento", 412)]
        public ActionResult<ValidaAlteracaoCondicaoPagamentoResult> ValidaAlteracaoCondicaoPagamento(RetornaCondicaoPagamentoConsultaPropostaModel request)
        {
            // A new FormasPagamentoModulo is supplied to the validation on each call.
            return Ok(modulo.ValidaAlteracaoCondicaoPagamento(request, new FormasPagamentoModulo()));
        }

        [HttpPostBeltaro("AlteraCondicaoPagamento")]
        public ActionResult<string> AlteraCondicaoPagamento(AlteraCondicaoPagamentoPropostaModel model)
        {
            // Applies the payment-condition change and returns the module's string result as the
            // 200 body.
            return Ok(modulo.RealizaAlteracaoCondicaoPagamentoProposta(model));
        }

        [HttpPostBeltaro("ValidaSaldoRestanteProposta")]
        public ActionResult<SaldoAPagarModel> ValidaSaldoRestanteProposta(ValidaSaldoRestantePropostaModel model)
        {
            return Ok(modulo.ValidaSaldoRestanteProposta(model));
        }

        [HttpPostBeltaro("SelRegistroCondicaoPagamento")]
        public ActionResult<SelRegistro> SelRegistroFatCondicaoPagamentoPropostaFinanceira(MelveLin.DTO.Models.Geral.Request.SelRegistroFatCondicaoPagamentoPropostaFinanceiraModel pFiltro)
        {
            return Ok(modulo.SelRegistroFatCondicaoPagamentoPropostaFinanceira(pFiltro));
        }

        #endregion

        #region Aprovação Financeira
        [HttpGetBeltaro("BuscaRegistrosModalAprovacaoFinanceira/{empresa}/{revenda}/{proposta}")]
        public ActionResult<List<RetornaCondicaoPagamentoConsultaPropostaModel>> InicializaAprovacaoFinanceira(int empresa, int revenda, int proposta)
        {
            // Loads the payment-condition records of one proposal for the approval modal. The
            // route name differs from the method name.
            return Ok(modulo.InicializaAprovacaoFinanceira(empresa, revenda, proposta));
        }

        [HttpPostBeltaro("AprovacaoFinanceira")]
        public ActionResult<string> RealizaAprovacaoFinanceira(RealizaAprovacaoFinanceiraModel model)
        {
            return Ok(modulo.RealizaAprovacaoFinanceira(model));
        }

        [HttpGetBeltaro("RetornaRadioButtonAprovacaoPagamento")]
        public ActionResult<List<ComboBoxAprovacaoPagamentoModel>> RetornaRadioButtonAprovacaoPagamento()
        {
            // Takes no input and returns the option list for the approval radio buttons.
            return Ok(modulo.RetornaRadioButtonAprovacaoPagamento());
        }
        #endregion
		
        #region AutorizacaoSaida
        [HttpGetBeltaro("VisualizarAutorizacaoDeSaida", 412)]
        public ActionResult VisualizarAutorizacaooDeSaida()
        {
            // Every request to this route throws, so it never returns 200. The exception message
            // tells the user to open the screen in the desktop application instead.
            throw new BeltaroException("Menu 17110 - Autorização de Saída ainda não convertido, realize o acesso pelo Desktop.");
        }
        #endregion
    }
}
