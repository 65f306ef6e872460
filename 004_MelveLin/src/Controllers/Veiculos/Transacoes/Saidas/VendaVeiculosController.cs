/*
 * Exposes the vehicle-sale screen as HTTP endpoints under one route prefix: lookups for proposals,
 * customers, vehicles, tax codes and combo lists, a transaction check, an order update, and the
 * sale confirmation. Almost every action does no logic of its own. It builds or reuses a module
 * object, hands it the route, query or body values, and returns the result in a 200 response. Two
 * module instances live in fields and are shared by the proposal, totals, validation and
 * confirmation endpoints. Every other module is created inside its action. Exceptions are left to
 * the exception filter on the class, except in the menu-access log endpoint, which catches its own
 * errors.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Models;
using MelveLin.Filters;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.CRM.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.Utils;

namespace MelveLin.Controllers.Veiculos.Transacoes.Saidas
{
    /// <summary>
    /// The attribute route is the prefix for every action template below. [ApiController] turns
    /// invalid model binding into an automatic 400 response and binds complex parameters without an
    /// attribute from the request body. TypeFilter builds DefaultExceptionHandler per use, and it
    /// receives any exception an action lets escape.
    /// </summary>
    [Route("Veiculos/Transacoes/Saidas/VendaVeiculos")]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public class VendaVeiculosController : ControllerBase
    {
        /// <summary>
        /// Holds the same path string that the Route attribute above uses.
        /// </summary>
        private const string rota = "Veiculos/Transacoes/Saidas/VendaVeiculos";
        /// <summary>
        /// Created with new rather than injected. ASP.NET Core creates a controller per request by
        /// default, so each request gets fresh module instances. This one serves the pending-note
        /// check, the proposal list, payments, ICMS data, cancelled-note contact and the
        /// transaction checks.
        /// </summary>
        private readonly VendaVeiculosModulo _vendaVeiculosModulo = new VendaVeiculosModulo();
        /// <summary>
        /// Serves the composite operations: loading a proposal, options, totals, accessories,
        /// start-up parameters, the billing address, the presence indicator, the transaction list
        /// and the sale confirmation.
        /// </summary>
        private readonly VendaVeiculosApplicationModulo _vendaVeiculosApplicationModulo = new VendaVeiculosApplicationModulo();


        /// <summary>
        /// Records that a user opened a menu. The model is read from the JSON body because
        /// [ApiController] infers FromBody for complex parameters.
        /// </summary>
        [HttpPost("PostLogAcessoMenu")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostLogAcessoMenu(PostLogAcessoMenuModel acessoModel)
        {
            // This is the one action that catches its own exceptions. A failure therefore never
            // reaches DefaultExceptionHandler and is answered here.
            try
            {
                // A new log module is created per call; no state is kept between requests.
                var gerLogAcessoMenuModulo = new GerLogAcessoMenuModulo();

                gerLogAcessoMenuModulo.PostLogAcessoMenu(acessoModel);

                // The success text is a translated template filled with the translated name of the
                // object that was inserted.
                return Ok(string.Format(Traducao.GeralMensagens.ObjetoInseridoComSucesso, Traducao.GeralMensagens.LogAcessoMenus));
            }
            catch (Exception ex)
            {
                // The shared connection object turns the exception into a list of user-facing
                // messages.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                // The message list is sent with status 400, not the 500 that the
                // ProducesResponseType attributes list for this action.
                return StatusCode(400, mensagem);
            }
        }

        #region VendaVeiculos

        /// <summary>
        /// Route values must parse as int. A non-numeric segment fails model binding, and
        /// [ApiController] answers with 400 before this body runs.
        /// </summary>
        [HttpGet("ListarCodigosTributacao/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<GerCodigoTributacaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerCodigoTributacaoModel>> ListaRegistrosGerCodigoTributacao(int empresa)
        {
            // Returns the tax codes of the given company in the shape the sale screen's combo
            // uses.
            GerCodigoTributacaoModulo gerCodigoTributacaoModulo = new();
            return Ok(gerCodigoTributacaoModulo.ObterListaGerCodigoTributacao(empresa));
        }

        /// <summary>
        /// A proposal is identified by the triple of company, dealership (revenda) and proposal
        /// number. The application module assembles the whole response model from it.
        /// </summary>
        [HttpGet("ObterPropostaVeiculo/{empresa}/{revenda}/{proposta}")]
        [ProducesResponseType(200, Type = typeof(VeiPropostaVendaVeiculosResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiPropostaVendaVeiculosResponseModel> ObterPropostaVeiculo(int empresa, int revenda, int proposta)
        {
            return Ok(_vendaVeiculosApplicationModulo.ObterPropostaVendaVeiculo(empresa, revenda, proposta));
        }

        /// <summary>
        /// Looks the salesperson up by company, dealership and code, using the module's
        /// active-salesperson query.
        /// </summary>
        [HttpGet("ObterDadosVendedor/{empresa}/{revenda}/{vendedor}")]
        [ProducesResponseType(200, Type = typeof(NomeVendedorAtivoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<NomeVendedorAtivoModel> ObterDadosVendedor(int empresa, int revenda, int vendedor)
        {
            var fatVendedorModulo = new FatVendedorModulo();
            return Ok(fatVendedorModulo.ObterNomeVendedorAtivo(empresa, revenda, vendedor));
        }

        /// <summary>
        /// The negotiation number selects one negotiation inside the proposal. Its finance company
        /// and instalment count are returned.
        /// </summary>
        [HttpGet("ObterDadosFinanciamento/{empresa}/{revenda}/{proposta}/{negociacao}")]
        [ProducesResponseType(200, Type = typeof(VeiNegociacaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiNegociacaoModel> ObterDadosFinanciamento(int empresa, int revenda, int proposta, int negociacao)
        {
            var veiNegociacaoModulo = new VeiNegociacaoModulo();
            return Ok(veiNegociacaoModulo.ObterFinanceiraQtdParcelas(empresa, revenda, proposta, negociacao));
        }

        /// <summary>
        /// The vehicle key is a string, so codes with letters or leading zeros reach the module
        /// unchanged.
        /// </summary>
        [HttpGet("ObterCaracteristicasVeiculo/{empresa}/{veiculo}")]
        [ProducesResponseType(200, Type = typeof(CaracteristicasVeiculoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CaracteristicasVeiculoModel> ObterCaracteristicasVeiculo(int empresa, string veiculo)
        {
            var veiVeiculoModulo = new VeiVeiculoModulo();
            return Ok(veiVeiculoModulo.ObterCaracteristicasVeiculo(empresa, veiculo));
        }

        /// <summary>
        /// chassi is not part of the route template, so [ApiController] binds this simple parameter
        /// from the query string, for example ?chassi=value.
        /// </summary>
        [HttpGet("ObterCaracteristicasFichaSeguimento")]
        [ProducesResponseType(200, Type = typeof(CaracteristicasVeiculoOfiModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CaracteristicasVeiculoOfiModel> ObterCaracteristicasFichaSeguimento(string chassi)
        {
            var ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo();
            return Ok(ofiFichaSeguimentoModulo.ObterCaracteristicas(chassi));
        }

        /// <summary>
        /// [FromQuery] fills each property of the model from the query parameter of the same name.
        /// Missing parameters leave the property at its default value.
        /// </summary>
        [HttpGet("ObterDescricaoModeloVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ObterDescricaoModeloVeiculo([FromQuery] VeiModeloBaseModel model)
        {
            VeiModeloModulo veiModeloModulo = new();
            var ret = veiModeloModulo.ObterDesModelo(model);
            return Ok(ret);
        }

        /// <summary>
        /// Same pattern as the model description: the query-bound key model goes to the colour
        /// module, and its string result is returned.
        /// </summary>
        [HttpGet("ObterDescricaoCorVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ObtemDesCor([FromQuery] VeiCorBaseModel model)
        {
            VeiCorModulo veiCorModulo = new();
            var descricao = veiCorModulo.ObterDesCor(model);

            return Ok(descricao);
        }

        [HttpGet("ObterDescricaoCategoriaVeiculo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ObterDescricaoCategoriaVeiculo([FromQuery] VeiCategoriaVeiculoBaseModel model)
        {
            VeiCategoriaVeiculoModulo veiCategoriaVeiculoModulo = new();
            // Only Empresa and CategoriaVeiculo are taken from the bound model; any other property
            // of it is not read here.
            var descricao = veiCategoriaVeiculoModulo.ObterDesCategoriaVeiculo(model.Empresa, model.CategoriaVeiculo);

            return Ok(descricao);
        }

        [HttpGet("ObterClienteDepartamento")]
        [ProducesResponseType(200, Type = typeof(ClienteDepartamentoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ClienteDepartamentoModel> ObtemClienteDepartamento([FromQuery] CacContatoBaseModel model)
        {
            // The whole query-bound contact key is passed through, and the module resolves the
            // customer and department for it.
            CacContatoModulo contatoModulo = new();
            var result = contatoModulo.ObterClienteDepartamento(model);

            return Ok(result);
        }

        [HttpGet("ObterDadosClienteVendaVeiculo/{cliente}")]
        [ProducesResponseType(200, Type = typeof(ClienteVendaVeiculosModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ClienteVendaVeiculosModel> ObterDadosClienteVendaVeiculo(int cliente)
        {
            // Takes only the numeric customer code from the route and returns the customer data
            // prepared for vehicle sales.
            FatClienteModulo fatClienteModulo = new();
            var result = fatClienteModulo.ObterClienteVendaVeiculos(cliente);

            return Ok(result);
        }

        [HttpGet("ObterDadosClientePessoaFisica/{cliente}")]
        [ProducesResponseType(200, Type = typeof(DocumentoTelefoneModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DocumentoTelefoneModel> ObterDadosClientePessoaFisica(int cliente)
        {
            FatPessoaFisicaModulo fatPessoaFisicaModulo = new();
            // The module takes a key model, so the route value is wrapped in a new base model
            // where only Cliente is set.
            var result = fatPessoaFisicaModulo.ObterDocumentoTelefone(new FatPessoaFisicaBaseModel() { Cliente = cliente });

            return Ok(result);
        }

        /// <summary>
        /// codigo comes from the query string for the same reason as chassi above.
        /// </summary>
        [HttpGet("ObterDescricaoCombustivel")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ObterDescricaoCombustivel(string codigo)
        {
            VeiCombustivelModulo veiCombustivelModulo = new();
            var result = veiCombustivelModulo.GetDesCombustivel(codigo);

            return Ok(result);
        }

        /// <summary>
        /// The option list is built by the application module from the query-bound filter model.
        /// </summary>
        [HttpGet("ObterListaOpcionais")]
        [ProducesResponseType(200, Type = typeof(List<ObterListaOpcionaisModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObterListaOpcionaisModel>> ObterListaOpcionais([FromQuery] OpcionaisVendaVeiculosModel model)
        {
            return Ok(_vendaVeiculosApplicationModulo.ObterListaOpcionais(model));
        }

        [HttpGet("ListaClientesAlienacaoFinanceira")]
        [ProducesResponseType(200, Type = typeof(List<ComboFatFinanceiraModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboFatFinanceiraModel>> ListaClientesAlienacaoFinanceira()
        {
            // Takes no parameters; the combo of finance companies comes entirely from the module.
            var fatFinanceiraModulo = new FatFinanceiraModulo();
            return Ok(fatFinanceiraModulo.RetornaListaComboFinanceiraVW());
        }

        [HttpGet("VerificaNotaPendeteFrenteCaixa")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ObtemRegistroFatFrenteCaixa([FromQuery] NotaPendenteModel model)
        {
            // Answers true or false on whether the query-bound key has a pending note, delegating
            // to the shared sale module.
            return Ok(_vendaVeiculosModulo.PossuiNotaPendente(model));
        }

        [HttpGet("ObterValoresVenda")]
        [ProducesResponseType(200, Type = typeof(ValorVendaVeiculosModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValorVendaVeiculosModel> ObterValoresVenda([FromQuery] TotalNotaVendaVeiculosModel model)
        {
            // The query-bound model carries the inputs for the note total. The application module
            // computes the values and returns them in a single model.
            return Ok(_vendaVeiculosApplicationModulo.ObterTotalNotaVendaVeiculos(model));
        }

        [HttpGet("ObterDadosCliente/{cliente}")]
        [ProducesResponseType(200, Type = typeof(FatClienteModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatClienteModel> ObterDadosCliente(int cliente)
        {
            // Unlike ObterDadosClienteVendaVeiculo, this returns the full customer record, read
            // through a key model with only Cliente set.
            FatClienteModulo fatClienteModulo = new();
            var result = fatClienteModulo.ObterRegistroFatCliente(new FatClienteBaseModel() { Cliente = cliente });

            return Ok(result);
        }

        /// <summary>
        /// empresa and revenda are not in the route template, so they are read from the query
        /// string, as in ?empresa=1&amp;revenda=2.
        /// </summary>
        [HttpGet("ListarPropostasVendaVeiculo")]
        [ProducesResponseType(200, Type = typeof(List<ResponsePropostasVendaVeiculoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ResponsePropostasVendaVeiculoModel>> ListarPropostasVendaVeiculo(int empresa, int revenda)
        {
            return Ok(_vendaVeiculosModulo.ListarPropostasVendaVeiculo(empresa, revenda));
        }

        [HttpGet("ListarDescricaoPadrao/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<GerObservacaoPadraoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerObservacaoPadraoModel>> ListarDescricaoPadrao(int empresa, int revenda)
        {
            // Standard remarks are listed per company and dealership.
            GerObservacaoPadraoModulo gerObservacaoPadraoModulo = new GerObservacaoPadraoModulo();
            return Ok(gerObservacaoPadraoModulo.ObterListaGerObservacaoPadrao(empresa, revenda));
        }

        [HttpGet("SelRegistroUF")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroUF()
        {
            // Builds the selection-dialog data for states. string.Empty is the argument passed on
            // every call.
            GerEstadoModulo gerEstadoModulo = new();
            return Ok(gerEstadoModulo.SelRegistroGerEstado(string.Empty));
        }

        [HttpGet("ObterListaViasTransporte")]
        [ProducesResponseType(200, Type = typeof(List<FatViaTransporteModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatViaTransporteModel>> ObterListaViasTransporte()
        {
            // Returns every transport route the module yields; no filter is applied here.
            var fatViaTransporteModulo = new FatViaTransporteModulo();
            return Ok(fatViaTransporteModulo.GetFatViaTransporte());
        }

        [HttpGet("ListarAvaliacaoProposta/{empresa}/{revenda}/{proposta}")]
        [ProducesResponseType(200, Type = typeof(List<AvaliacaoPropostaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AvaliacaoPropostaModel>> ListarAvaliacaoProposta(int empresa, int revenda, int proposta)
        {
            // Lists the evaluations attached to one proposal, keyed like the other proposal
            // endpoints.
            var avaliacaoPropostaModulo = new VeiAvaliacaoPropostaModulo();

            return Ok(avaliacaoPropostaModulo.ListarAvaliacaoProposta(empresa, revenda, proposta));
        }

        [HttpGet("ObterAcessoriosProposta/{empresa}/{revenda}/{proposta}/{negociacao}")]
        [ProducesResponseType(200, Type = typeof(AcessorioNegociacaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AcessorioNegociacaoModel> ObterAcessoriosProposta(int empresa, int revenda, int proposta, int negociacao)
        {
            // The accessories of one negotiation of the proposal are gathered by the application
            // module.
            return Ok(_vendaVeiculosApplicationModulo.RetornarListaAcessorios(empresa, revenda, proposta, negociacao));
        }

        [HttpGet("ListarFormaPagamentoProposta/{empresa}/{revenda}/{proposta}/{negociacao}")]
        [ProducesResponseType(200, Type = typeof(List<TabelaFormaPagamentoPropostaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TabelaFormaPagamentoPropostaModel>> ListarFormaPagamentoProposta(int empresa, int revenda, int proposta, int negociacao)
        {
            // The payment methods of the same negotiation come from the shared sale module rather
            // than the application module.
            return Ok(_vendaVeiculosModulo.RetornarListaPagamento(empresa, revenda, proposta, negociacao));
        }

        /// <summary>
        /// Ok(null) is written as 204 by ASP.NET Core's default no-content output formatter. That
        /// is how a vehicle with no incoming-note ICMS substitution data produces the 204 listed
        /// above.
        /// </summary>
        [HttpGet("ObterBaseCalculoIcmsSubstituicaoNotaEntrada/{empresa}/{veiculo}")]
        [ProducesResponseType(200, Type = typeof(DadosIcmsSubstNotaEntradaModel))]
        [ProducesResponseType(204)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosIcmsSubstNotaEntradaModel> ObterBaseCalculoIcmsSubstituicaoNotaEntrada(int empresa, string veiculo)
        {
            // veiculo is forwarded as a string key together with the company.
            var registro = _vendaVeiculosModulo.ObterBaseCalculoIcmsSubstNotaEntrada(empresa, veiculo);

            return Ok(registro);
        }

        [HttpGet("ObterDadosContatoNotaFiscalCancelada")]
        [ProducesResponseType(200, Type = typeof(DadosContatoNotaFiscalCanceladaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosContatoNotaFiscalCanceladaModel> ObterDadosContatoNotaFiscalCancelada([FromQuery] FiltroDadosContatoNotaFiscalCanceladaModel model)
        {
            // The query-bound filter is spread into six separate arguments: company, dealership,
            // note number, series, transaction type and counter. A property added to the filter
            // must also be added to this call.
            var registro = _vendaVeiculosModulo.ObterContatoNotaFiscalCancelada(model.Empresa, model.Revenda, model.NumeroNotaFiscal, model.SerieNota, model.TipoTransacao, model.Contador);

            return Ok(registro);
        }

        [HttpGet("ObterParametrosInicializacao/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(DadosInicializacaoTelaVendaVeiculosModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosInicializacaoTelaVendaVeiculosModel> ObterParametrosInicializacao(int empresa, int revenda, int usuario)
        {
            // The user code travels in the route with company and dealership. The result carries
            // everything the screen needs when it opens.
            var registro = _vendaVeiculosApplicationModulo.ObterParametrosInicializacao(empresa, revenda, usuario);

            return Ok(registro);
        }

        [HttpGet("SelRegistroRenMolicar")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRenMolicar([FromQuery] string selecionados)
        {
            // selecionados is read from the query string and wrapped in a BuscaSelRegistro, so the
            // module receives the already-selected entries in its own request shape.
            var renMolicarModulo = new RenMolicarModulo();

            return Ok(renMolicarModulo.SelRegistroRenMolicar(new BuscaSelRegistro() { Selecionados = selecionados }));
        }

        [HttpGet("SelRegistroFinanceira")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFinanceira()
        {
            // Takes no parameters; the whole finance-company selection data comes from the module.
            var fatFinanceiraModulo = new FatFinanceiraModulo();
            return Ok(fatFinanceiraModulo.SelRegistroFinanceira());
        }

        [HttpGet("SelRegistroFatClienteEndereco/{cliente}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFatClienteEndereco(int cliente)
        {
            // The second argument is the fixed value 1 for every call; only the customer code
            // varies.
            FatClienteEnderecoModulo fatClienteEnderecoModulo = new();
            return Ok(fatClienteEnderecoModulo.SelRegistroFatClienteEndereco(cliente, 1));
        }

        [HttpGet("ObterEnderecoFaturamentoCliente/{cliente}/{nroEndereco}")]
        [ProducesResponseType(200, Type = typeof(FatClienteEnderecoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatClienteEnderecoModel> ObterEnderecoFaturamentoCliente(int cliente, int nroEndereco)
        {
            FatClienteEnderecoModulo fatClienteEnderecoModulo = new();

            // Returns one complete address, chosen by the customer code and the address number
            // from the route.
            return Ok(fatClienteEnderecoModulo.ObterClienteEnderecoCompleto(cliente, nroEndereco));
        }

        [HttpGet("BuscaEnderecoClienteEmissaoNF/{empresa}/{revenda}/{proposta}")]
        [ProducesResponseType(200, Type = typeof(FatClienteEnderecoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatClienteEnderecoModel> BuscaEnderecoClienteEmissaoNF(int empresa, int revenda, int proposta)
        {
            // The application module decides which customer address the invoice for this proposal
            // is issued to.
            var registro = _vendaVeiculosApplicationModulo.BuscaEnderecoClienteEmissaoNF(empresa, revenda, proposta);

            return Ok(registro);
        }

        /// <summary>
        /// contato is bound as long, unlike the int keys elsewhere, and ufRevenda is the
        /// dealership's state as a string segment.
        /// </summary>
        [HttpGet("BuscaDadosIndicadorPresencaEConsumidorFinal/{empresa}/{revenda}/{contato}/{ufRevenda}")]
        [ProducesResponseType(200, Type = typeof(DadosIndicadorPresencaConsumidorFinalModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosIndicadorPresencaConsumidorFinalModel> RetornaIndPresEConsFinal(int empresa, int revenda, long contato, string ufRevenda)
        {
            var registro = _vendaVeiculosApplicationModulo.RetornaIndPresEConsFinal(empresa, revenda, contato, ufRevenda);

            return Ok(registro);
        }

        /// <summary>
        /// A null title result also becomes a 204 response through the no-content formatter.
        /// </summary>
        [HttpGet("ObterDadosTituloUsado/{empresa}/{revenda}/{proposta}/{nroPagamento}")]
        [ProducesResponseType(200, Type = typeof(ConsultaTitulosUsadoPropostaModel))]
        [ProducesResponseType(204)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosIcmsSubstNotaEntradaModel> ObterDadosTituloUsado(int empresa, int revenda, int proposta, int nroPagamento)
        {
            // The title module looks up the used-vehicle title by proposal and payment number.
            FinTituloModulo tituloModulo = new();
            var registro = tituloModulo.BuscaTituloUsado(empresa, revenda, proposta, nroPagamento);

            return Ok(registro);
        }

        [HttpGet("SelRegistroTransacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<RetornoModalTransacao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<RetornoModalTransacao>> SelRegistroTransacao([FromQuery] SelRegistroTransacaoRequestModel request)
        {
            // Copies the query request into the module's model field by field. Some names differ,
            // such as CodigoTributacaoVeiculo becoming CodTributacaoVeiculo. A new request field
            // has no effect until it is mapped here as well.
            var registro = _vendaVeiculosApplicationModulo.ObterSelregistroTransacao(new SelRegistroTransacaoModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Proposta = request.Proposta,
                Usuario = request.Usuario,
                CodTributacaoVeiculo = request.CodigoTributacaoVeiculo,
                IndicadorPresenca = request.IndicadorPresenca,
                Financeira = request.Financeira,
                ClienteEmissaoNf = request.ClienteEmissaoNf
            });

            return Ok(registro);
        }

        [HttpGet("ValidaTransacaoSelecionada")]
        [ProducesResponseType(200, Type = typeof(ResponseValidaTransacaoSelecionadaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResponseValidaTransacaoSelecionadaModel> ValidaTransacaoSelecionada([FromQuery] RequestValidaTransacaoSelecionadaModel model)
        {
            // The presence indicator may be left out only when the dealership setting
            // USAR_PER_ACRESCIMO_PARTILHA is not "S". Example: null and "S" throws 412; null and
            // any other value continues; any non-null value skips the dealership lookup.
            if (!model.IndicadorPresenca.HasValue)
            {
                // Reads one column of the dealership record for company and dealership as a string
                // and compares it exactly with "S".
                if (new GerRevendaModulo().ObterValorCampo<string>(model.Empresa, model.Revenda, GerRevendaModulo.Campos.USAR_PER_ACRESCIMO_PARTILHA) == "S")
                {
                    // The status 412 carried by BeltaroException is what the declared 412 response
                    // of this endpoint relies on.
                    throw new BeltaroException(Traducao.VeiVendaVeiculos.MensagemIndicadorPresencaDeveriaSerInformado, null, StatusCodes.Status412PreconditionFailed);
                }
            }
            // The response is created before the checks, but it is only returned if none of the
            // calls below throws.
            ResponseValidaTransacaoSelecionadaModel response = new ResponseValidaTransacaoSelecionadaModel();
            // The payment cross-reference check runs first and the linked-transaction check
            // second. No result is read from either call, so they affect the response only by
            // throwing, which stops the action before Ok.
            _vendaVeiculosModulo.VerificaReferenciaCruzadaDePagamento(model.Empresa, model.Revenda, model.Proposta, model.Negociacao, model.TipoTransacao);
            _vendaVeiculosModulo.VerificaTransacoesVinculadas(model.Empresa, model.Veiculo, model.TipoTransacao);
            // This is the one value this action returns. It depends only on the transaction type,
            // not on company or proposal.
            var utilizacaoPatrimonial = _vendaVeiculosModulo.VerificaUtilizacaoControlePatimonial(model.TipoTransacao);
            response.UtilizaControlePatrimonial = utilizacaoPatrimonial;
            return Ok(response);
        }

        /// <summary>
        /// Calls a static method of the Renault internal-table module; no instance is created.
        /// </summary>
        [HttpGet("SelRegistroTabInternaRenault/{identificador}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTabInternaRenault(string identificador)
        {
            // MultiplaEscolha is false, so the dialog data requests a single-choice selection for
            // the table named by identificador.
            return Ok(RenTabelaInternaModulo.SelRegistro(new RequestSelRegistroModel()
            {
                Identificador = identificador,
                MultiplaEscolha = false
            }));
        }

        /// <summary>
        /// A PUT whose body updates the purchase order stored on the proposal. It answers 204 with
        /// no body on success.
        /// </summary>
        [HttpPut("AtualizarPedidoCompraProposta")]
        [ProducesResponseType(204)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizarPedidoCompraProposta([FromBody] VeiPropostaOrdemCompraRequestModel model)
        {
            // Nothing from the update is returned; only an exception would change the response,
            // and that goes to the filter.
            VeiPropostaModulo veiPropostaModulo = new VeiPropostaModulo();
            veiPropostaModulo.AtualizarOrdemDeCompra(model);

            return NoContent();
        }

        /// <summary>
        /// The request model comes from the JSON body. The application module runs the whole
        /// confirmation, and a precondition failure can surface as the 412 listed above through the
        /// exception filter.
        /// </summary>
        [HttpPost("ConfirmarVenda")]
        [ProducesResponseType(200, Type = typeof(ResponseConfirmaVendaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiPropostaModel> ConfirmarVenda([FromBody] RequestConfimarVendaModel request)
        {
            // Whatever the module returns is sent unchanged as the 200 body.
            var response = this._vendaVeiculosApplicationModulo.ConfirmarVenda(request);
            return Ok(response);
        }

        [HttpGet("SelRegistroRevenda/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda(int empresa, int revenda)
        {
            // One GerRevendaModulo runs the query, and a second one built inline carries Empresa
            // and Revenda as the request argument.
            GerRevendaModulo revendaModulo = new GerRevendaModulo();
            return Ok(revendaModulo.SelRegistroGerRevenda(new GerRevendaModulo() { Empresa = empresa, Revenda = revenda }));
        }

        #endregion

    }
}
