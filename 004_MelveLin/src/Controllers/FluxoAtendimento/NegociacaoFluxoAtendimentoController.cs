/*
 * Exposes the steps of a service-flow negotiation screen as HTTP endpoints under
 * FluxoAtendimento/NegociacaoFluxoAtendimento. Each action passes its route, query or body values
 * to a business module and returns that module's result with status 200. Most reads, totals and
 * updates go through the NegociacaoFaaModulo field. Lookup lists, proposal creation, saving, PDF
 * printing and simulation searches build a new module or selector object inside the action. Every
 * action except CarregarSimulacaoBancoVW wraps its call in the same try/catch, which turns any
 * exception into the status code and body from ExceptionManager.RetornaMensagemDeErro, with 500
 * when no code is given.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Atributos;
using MelveLin.Veiculo.Modulo;
using MelveLin.Application;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.VeiculoCompartilhado;

using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/NegociacaoFluxoAtendimento")]
    [ApiController]
    public partial class NegociacaoFluxoAtendimentoController : MelveLinControllerBase<NegociacaoFluxoAtendimentoController>
    {
        #region Modulo

        /// <summary>
        /// Created along with the controller. With ASP.NET Core's default controller activation a
        /// controller is built for each request, so this instance is not shared between requests.
        /// AbrirModalExisteProposta and GerarProposta do not use it and build their own
        /// NegociacaoFaaModulo instead.
        /// </summary>
        private readonly NegociacaoFaaModulo Modulo = new NegociacaoFaaModulo();

        #endregion

        #region Construtor

        /// <summary>
        /// Nothing is injected here, so every collaborator this class uses is created with new
        /// inside the actions or the field initializer.
        /// </summary>
        public NegociacaoFluxoAtendimentoController()
        {
        }

        #endregion

        #region Endpoints

        /// <summary>
        /// buscar dados negociações FAA
        /// </summary>
        [HttpGet]
        [Route("ObterNegociacaoFaa/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(List<NegociacaoFaaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<NegociacaoFaaModel>> ObterNegociacaoFaa(int empresa, int revenda, long contato)
        {
            try
            {
                // All three keys come from route segments: empresa and revenda as int, contato as
                // long. If a segment is missing, the route does not match, so the action is never
                // reached with a partial key.
                var retorno = Modulo.ObterDadosNegociacaoFaa(empresa, revenda, contato);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // The same error path repeats in every wrapped action. Any exception from the
                // module or selector goes to RetornaMensagemDeErro, which maps it to a status code
                // and a response body. Changing this block in one action leaves the others
                // unchanged.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The mapped StatusCode is used when it has a value and 500 otherwise. For
                // example, an exception mapped to 412 returns 412 with the mapped Value, while one
                // whose StatusCode is null returns 500 with the same kind of body.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Lists negotiations through ObterNegociacoes on the shared module. Unlike
        /// ObterNegociacaoFaa, the last key here is cliente as an int rather than contato as a
        /// long.
        /// </summary>
        [HttpGet]
        [Route("ObterNegociacoes/{empresa}/{revenda}/{cliente}")]
        [ProducesResponseType(200, Type = typeof(List<ObterNegociacoesResultModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObterNegociacoesResultModel>> ObterNegociacoes(int empresa, int revenda, int cliente)
        {
            try
            {
                var retorno = Modulo.ObterNegociacoes(empresa, revenda, cliente);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroNegociacaoModelo/")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroNegociacaoModelo(SelRegistroNegociacaoFaaModelo pFiltro)
        {
            try
            {
                // The selector endpoints share one pattern. The filter is bound from the POST
                // body, and a new instance of the filter's own type is created and given the
                // posted filter as an argument. The posted object serves only as input data.
                var result = new SelRegistroNegociacaoFaaModelo().SelRegistroModelo(pFiltro);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// contato is not in the route template, so it is bound from the query string. When it is
        /// absent it arrives as null and is passed to the module as 0. The declared 208 and 412
        /// responses can only come from the catch block, through the status code that
        /// RetornaMensagemDeErro assigns.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("AbrirModalExisteProposta/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> AbrirModalExisteProposta(int empresa, int revenda, long? contato)
        {
            try
            {
                // A separate NegociacaoFaaModulo is built for this call instead of using the
                // Modulo field.
                NegociacaoFaaModulo NegociacaoFaaModulo = new NegociacaoFaaModulo();

                var result = NegociacaoFaaModulo.AbrirModalExisteProposta(empresa, revenda, contato ?? 0);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The whole GeraPropostaNegociacaoModel body goes to a new module's GerarProposta, and the
        /// ReturnInicializaProposta it produces is returned unchanged.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("GerarProposta")]
        [ProducesResponseType(200, Type = typeof(ReturnInicializaProposta))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ReturnInicializaProposta> GerarProposta(GeraPropostaNegociacaoModel dados)
        {
            try
            {
                NegociacaoFaaModulo NegociacaoFaaModulo = new NegociacaoFaaModulo();

                var result = NegociacaoFaaModulo.GerarProposta(dados);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroNegociacaoPacoteCatalogo/")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroPacoteCatalogo(SelRegistroNegociacaoFaaPacoteCatalogo pFiltro)
        {
            try
            {
                // Same selector pattern as SelRegistroNegociacaoModelo: a new
                // SelRegistroNegociacaoFaaPacoteCatalogo runs SelRegistroPacoteCatalogo with the
                // posted filter.
                var result = new SelRegistroNegociacaoFaaPacoteCatalogo().SelRegistroPacoteCatalogo(pFiltro);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroNegociacaoOpcional/")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOpcional(SelRegistroNegociacaoFaaOpcional pFiltro)
        {
            try
            {
                // Same selector pattern, using SelRegistroNegociacaoFaaOpcional and its
                // SelRegistroOpcional method.
                var result = new SelRegistroNegociacaoFaaOpcional().SelRegistroOpcional(pFiltro);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroNegociacaoAcessorio/")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroAcessorio(SelRegistroNegociacaoFaaAcessorio pFiltro)
        {
            try
            {
                // Same selector pattern, using SelRegistroNegociacaoFaaAcessorio and its
                // SelRegistroAcessorio method.
                var result = new SelRegistroNegociacaoFaaAcessorio().SelRegistroAcessorio(pFiltro);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroNegociacaoKitDeAcessorios/")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroKitDeAcessorios(SelRegistroNegociacaoFaaKitDeAcessorios pFiltro)
        {
            try
            {
                // Same selector pattern, using SelRegistroNegociacaoFaaKitDeAcessorios and its
                // SelRegistroKitDeAcessorios method.
                var result = new SelRegistroNegociacaoFaaKitDeAcessorios().SelRegistroKitDeAcessorios(pFiltro);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroNegociacaoCondicaoPagamentoFinanceira/")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCondicaoPagamentoFinanceira(SelRegistroNegociacaoFaaCondicaoPagamento pFiltro)
        {
            try
            {
                // The financing and cash-payment routes share
                // SelRegistroNegociacaoFaaCondicaoPagamento and the same filter type. They differ
                // only in this second argument: this route passes "N", while
                // SelRegistroCondicaoPagamentoAVista passes null.
                var result = new SelRegistroNegociacaoFaaCondicaoPagamento().SelRegistroCondicaoPagamento(pFiltro, "N");
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroNegociacaoCondicaoPagamentoAVista/")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCondicaoPagamentoAVista(SelRegistroNegociacaoFaaCondicaoPagamento pFiltro)
        {
            try
            {
                // Passing null as the second argument is the only difference from the financing
                // route, which passes "N" to the same method.
                var result = new SelRegistroNegociacaoFaaCondicaoPagamento().SelRegistroCondicaoPagamento(pFiltro, null);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("IncluirNegociacao/{empresa}/{revenda}/{contato}/{usuarioAplicacao}")]
        [ProducesResponseType(200, Type = typeof(DadosGravarSimulacao))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosGravarSimulacao> IncluirNegociacaoClick(int empresa, int revenda, long contato, int usuarioAplicacao)
        {
            try
            {
                // Although the route is named IncluirNegociacao, this action calls
                // VerificaInteresse on the shared module. It returns a DadosGravarSimulacao, the
                // same type that GravarNegociacao accepts as its body.
                return Ok(this.Modulo.VerificaInteresse(empresa, revenda, contato, usuarioAplicacao));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("CarregaNegociacao/{sequencia}/{empresa}/{revenda}/{contato}/{cliente}/{usuarioAplicacao}")]
        [ProducesResponseType(200, Type = typeof(DadosGravarSimulacao))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosGravarSimulacao> GetNegociacao(int sequencia, int empresa, int revenda, long? contato, int cliente, int usuarioAplicacao)
        {
            try
            {
                // Six route values identify the negotiation, starting with sequencia. contato is
                // declared nullable, and any null that reaches here is forwarded as 0, as in
                // AbrirModalExisteProposta.
                return Ok(this.Modulo.GetNegociacao(sequencia, empresa, revenda, contato ?? 0, cliente, usuarioAplicacao));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetEdicao")]
        [ProducesResponseType(200, Type = typeof(List<EdicaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<EdicaoModel>> GetEdicao(int empresa, string modelo)
        {
            try
            {
                // The route has no segments, so empresa and modelo are bound from the query
                // string, for example GetEdicao?empresa=1&modelo=ABC. The module's list of
                // EdicaoModel is returned as it is.
                return Ok(this.Modulo.GetEdicao(empresa, modelo));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetValorPacote/{empresa}/{pacote}")]
        [ProducesResponseType(200, Type = typeof(decimal))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<decimal> GetValorPacote(int empresa, string pacote)
        {
            try
            {
                // pacote is a string route segment. The decimal value comes directly from the
                // module, with no rounding or checks here.
                return Ok(this.Modulo.GetValorPacote(empresa, pacote));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetValorModelo")]
        [ProducesResponseType(200, Type = typeof(decimal))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<decimal> GetValorModelo(int empresa, int revenda, string modelo, string? veiculo, int? anoModelo, char? edicao)
        {
            try
            {
                // All values come from the query string. veiculo, anoModelo and edicao are
                // nullable and forwarded unchanged, so the module receives null for any of them
                // that the request leaves out.
                return Ok(this.Modulo.GetValorModelo(empresa, revenda, modelo, veiculo, anoModelo, edicao));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SomaSubTotal")]
        [ProducesResponseType(200, Type = typeof(ResultadoSomaSubTotal))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResultadoSomaSubTotal> SomaSubTotal(ParametrosSomaSubTotal<ObjetoAcessorioModel> parametros)
        {
            try
            {
                // The body is a ParametrosSomaSubTotal typed with ObjetoAcessorioModel, the same
                // item type that ObterObjetoKitAcessorios returns. All arithmetic happens in the
                // module; this action only forwards the body and wraps errors.
                return Ok(this.Modulo.SomaSubTotal(parametros));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SomaTotal")]
        [ProducesResponseType(200, Type = typeof(decimal))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<decimal> SomaTotal(ParametrosSomaTotal parametros)
        {
            try
            {
                // Returns a single decimal computed by the module from ParametrosSomaTotal.
                return Ok(this.Modulo.SomaTotal(parametros));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("AtualizarDados")]
        [ProducesResponseType(200, Type = typeof(ResultadoAtualizaDadosProposta))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResultadoAtualizaDadosProposta> AtualizarDadosClick(FiltroAtualizaDadosProposta pFiltro)
        {
            try
            {
                // Route AtualizarDados calls AtualizaDadosProposta with the posted filter and
                // returns its ResultadoAtualizaDadosProposta.
                return Ok(this.Modulo.AtualizaDadosProposta(pFiltro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterParametrosOpcionais/{empresa}/{veiculo}")]
        [ProducesResponseType(200, Type = typeof(List<ParametrosOpcionaisModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ParametrosOpcionaisModel>> ObterParametrosOpcionais(int empresa, string veiculo)
        {
            try
            {
                // empresa and veiculo come from the route, and the module's list of
                // ParametrosOpcionaisModel is returned as it is.
                return Ok(this.Modulo.ObterParametrosOpcionais(empresa, veiculo));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ObterObjetoKitAcessorios")]
        [ProducesResponseType(200, Type = typeof(List<ObjetoAcessorioModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObjetoAcessorioModel>> ObterObjetoKitAcessorios(ObterObjetoAcessoriosModel body)
        {
            try
            {
                // The request data comes in the POST body as ObterObjetoAcessoriosModel. The
                // resulting ObjetoAcessorioModel items have the same type that SomaSubTotal's
                // parameters carry.
                return Ok(this.Modulo.ObterObjetoKitAcessorios(body));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("BuscaValorBonus/{empresa}/{veiculo}")]
        [ProducesResponseType(200, Type = typeof(decimal?))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<decimal?> GetValorBonus(int empresa, string veiculo)
        {
            try
            {
                // The module may return a null decimal. Under ASP.NET Core's default output
                // formatters, Ok with a null value is written as 204 No Content rather than 200
                // with a body.
                return Ok(this.Modulo.BuscaValorBonus(empresa, veiculo));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("DuplicarAtendimento/{perguntaDuplicarAtendimento}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DuplicarAtendimentoClick(FiltroDuplicarAtendimento pFiltro, string perguntaDuplicarAtendimento)
        {
            try
            {
                // pFiltro is bound from the body and perguntaDuplicarAtendimento from the route. A
                // true result gives "Contato gerado com sucesso." and false gives "Operação
                // cancelada.", both with status 200, so a client must read the text to tell them
                // apart. String.Format without arguments returns the text unchanged.
                if (this.Modulo.DuplicarAtendimento(pFiltro, perguntaDuplicarAtendimento))
                    return Ok(String.Format("Contato gerado com sucesso."));
                else
                    return Ok(String.Format("Operação cancelada."));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("GravarNegociacaoFaa/")]
        [ProducesResponseType(200, Type = typeof(ResultadoNegociacaoFAA))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResultadoNegociacaoFAA>
            GravarNegociacao(DadosGravarSimulacao dados)
        {
            try
            {
                IntegracaoCrmGM integracao = new IntegracaoCrmGM();
                // The save runs first, and the integration call runs only if GravarSimulacao
                // returns without throwing. If RealizaIntegracaoCrmGm then throws, the catch
                // returns an error response even though GravarSimulacao has already run, and the
                // saved result is not sent back. The literal 5 is passed to the integration as it
                // stands.
                var result = new FormacaoPrecoModulo().GravarSimulacao(dados);
                integracao.RealizaIntegracaoCrmGm(dados, 5);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("ObterNegociacaoPDF")]
        public ActionResult ObterNegociacaoPDF(ImprimirNegociacaoRequest request)
        {
            try
            {
                // The false argument is passed as it stands. Content-Disposition is copied from
                // the module's Header, and nosniff tells browsers to keep to the declared
                // application/pdf type. On failure this action returns the mapped error status and
                // body instead of a file.
                var result = new NegociacaoModulo().ObterNegociacaoPDF(request, false);
                Response.Headers.Add("Content-Disposition", result.Header);
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                return File(result.File, "application/pdf");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ObterParametrosPropostaSemVeiculo")]
        [ProducesResponseType(200, Type = typeof(ParametrosPropostaSemVeiculoResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ParametrosPropostaSemVeiculoResponse> ObterParametrosPropostaSemVeiculo(ParametrosPropostaSemVeiculoRequest request)
        {
            try
            {
                // A new ParametrosPropostaSemVeiculoModulo handles the posted request, and its
                // response object is returned unchanged.
                return Ok(new ParametrosPropostaSemVeiculoModulo().ObterParametrosPropostaSemVeiculo(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ProcurarSimulacao")]
        [ProducesResponseType(200, Type = typeof(ProcurarSimulacaoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ProcurarSimulacaoResult> ProcurarSimulacao(ProcurarSimulacaoRequest dados)
        {
            try
            {
                // A new FormacaoPrecoModulo searches simulations with the posted criteria.
                // GravarNegociacao also builds a FormacaoPrecoModulo, to save simulations.
                return Ok(new FormacaoPrecoModulo().ProcurarSimulacao(dados));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Carregar Propostas de Simulação da proposta no Banco VW
        /// </summary>
        /// <response code="200">Retorna uma lista de propostas</response>
        [HttpPostBeltaro("CarregarSimulacaoBancoVW")]
        public ActionResult<CarregarSimulacaoBancoVWNegociacaoResponse> CarregarSimulacaoBancoVW(CarregarSimulacaoBancoVWNegociacaoRequest request)
        {
            // This is the only action with no try/catch, so its exceptions skip
            // RetornaMensagemDeErro and go out to the request pipeline. The route and verb come
            // from the HttpPostBeltaro attribute, not from Route and AcceptVerbs.
            return Ok(new FormacaoPrecoModulo().CarregarSimulacaoBancoVW(request));
        }
        
        [AcceptVerbs("POST")]
        [Route("SelRegistroAdmnistradora")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroAdmnistradora()
        {
            try
            {
                // This POST takes no parameters and returns the selector's full result from
                // SelRegistroAdministradora. The route text is spelled "Admnistradora" while the
                // selector class is "Administradora", and clients must call the route exactly as
                // spelled.
                var result = new SelRegistroAdministradoraModelo().SelRegistroAdministradora();
                return Ok(result);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        #endregion
    }
}
