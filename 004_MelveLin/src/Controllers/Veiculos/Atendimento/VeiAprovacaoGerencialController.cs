using MelveLin.Application.Veiculos;
using MelveLin.Controllers.Veiculos;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Requests.Veiculo.Proposta.AprovacaoGerencial;
using MelveLin.DTO.Responses.Veiculo;
using MelveLin.DTO.Responses.Veiculo.Proposta.AprovacaoGerencial;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Filters;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;
using System.Net.Mime;

namespace MelveLin.Controllers.Veiculos.Atendimento
{
    /// <summary>
    /// All routes of this controller sit under this prefix. DefaultExceptionHandler turns unhandled
    /// exceptions into the 500 and 503 models declared on each action.
    /// </summary>
    [Route("Veiculos/Atendimento/AprovacaoGerencialProposta")]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public partial class VeiAprovacaoGerencialController : MelveLinControllerBase<VeiAprovacaoGerencialController>
    {
        /// <summary>
        /// One module instance is created per controller instance, so it lives only for a single
        /// request. Actions that need other modules create them inline, each with its own lifetime.
        /// </summary>
        private readonly AprovacaoGerencialModulo Modulo = new();

        /// <summary>
        ///     Método usado para carregar os parametros da tela de aprovação gerencial
        /// </summary>
        /// <param name="request"></param> 
        /// <returns>Retorna um objeto chamado InicializarTelaResponse</returns>
        [HttpGet("ObterParametrosInicializacao")]
        [ProducesResponseType(200, Type = typeof(InicializarTelaResponse))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<InicializarTelaResponse> ObterParametrosInicializacao([FromQuery] AprovacaoGerencialPropostaBaseRequest request)
        {
            // The request parameters are bound from the query string because this is a GET action.
            var response = Modulo.ObterParametrosInicializacao(request);
            return response;
        }


        /// <summary>
        ///     Método usado para retornar a vw_Agil_FatFinanceira
        /// </summary>
        /// <returns>Retorna um objeto chamado SelRegistro</returns>
        [HttpGet("SelRegistroFinanceira")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFinanceira()
        {
            // The argument is fixed at zero, so this endpoint takes no filter from the caller and
            // always asks the financing-company selection for the same value.
            return Ok(new FatFinanceiraModulo().SelRegistroFinanceira(0));
        }

        /// <summary>
        ///     Método usado para retornar o valor da venda
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="proposta">Código da proposta</param>
        /// <param name="negociacao">Código da negociação</param>
        /// <returns>Retorna uma lista de objetos chamada ValorVendaModel</returns>
        [HttpGet]
        [Route("ObterValorVenda/{empresa}/{revenda}/{proposta}/{negociacao}")]
        [ProducesResponseType(200, Type = typeof(List<ValorVendaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ValorVendaModel> ObterValorVenda(int empresa, int revenda, int proposta, int negociacao)
        {
            var response = this.Modulo.ObterValorVenda(empresa, revenda, proposta, negociacao);
            return Ok(response);
        }

        /// <summary>
        ///     Método usado para retornar a lista de acessórios
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="proposta">Código da proposta</param>
        /// <param name="negociacao">Código da negociação</param>
        /// <returns>Retorna uma lista de objetos chamada AcessoriosAprovGerencialModel</returns>
        [HttpGet]
        [Route("ObterAcessorios/{empresa}/{revenda}/{proposta}/{negociacao}")]
        [ProducesResponseType(200, Type = typeof(List<AcessoriosAprovGerencialModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<AcessoriosAprovGerencialModel>> ObterAcessorios(int empresa, int revenda, int proposta, int negociacao)
        {
            // Accessories come from the accessory module, not the approval module, and are looked
            // up by company, dealership, proposal and negotiation.
            var response = new VeiAcessorioModulo().ObterAcessoriosAprGerencial(empresa, revenda, proposta, negociacao);
            return Ok(response);
        }

        /// <summary>
        ///     Método usado para retornar a lista de formas de pagamento
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="proposta">Código da proposta</param>
        /// <param name="negociacao">Código da negociação</param>
        /// <returns>Retorna o Modelo FormaPagAprGerencialModel</returns>
        [HttpGet]
        [Route("ObterFormaPagamento/{empresa}/{revenda}/{proposta}/{negociacao}")]
        [ProducesResponseType(200, Type = typeof(List<FormaPagAprGerencialModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<FormaPagAprGerencialModel>> ObterFormaPagamento(int empresa, int revenda, int proposta, int negociacao)
        {
            // Payment methods are read through the payment module, keyed the same way as the other
            // negotiation lookups.
            var response = new VeiPagamentoModulo().ObterFormaPagamento(empresa, revenda, proposta, negociacao);
            return Ok(response);
        }


        /// <summary>
        ///     Método usado para consultar os dados do financiamento para aprovação gerencial
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="proposta">Código da proposta</param>
        /// <param name="negociacao">Código da negociação</param>
        /// <returns>Retorna o Modelo FinanciamentoAprovGerModel</returns>
        [HttpGet]
        [Route("ObterFinanciamento/{empresa}/{revenda}/{proposta}/{negociacao}")]
        [ProducesResponseType(200, Type = typeof(FinanciamentoAprovGerModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<FinanciamentoAprovGerModel> ObterFinanciamento(int empresa, int revenda, int proposta, int negociacao)
        {
            var response = this.Modulo.ObterFinanciamento(empresa, revenda, proposta, negociacao);
            return Ok(response);
        }

        /// <summary>
        ///     Método usado para retornar a vw_Agil_FatFinanceira
        /// </summary>
        /// <param name="pFiltro">Filtro do tipoRetornoFI</param>
        /// <returns>Retorna um objeto chamado SelRegistro</returns>
        [HttpPost]
        [Route("SelRegistroTipoRetornoFI")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoRetornoFI(SelRegistroTiposRetornoFI pFiltro)
        {
            return Ok(this.Modulo.SelRegistroTipoRetornoFI(pFiltro));
        }

        /// <summary>
        ///     Método usado para carregar a list de veículos e adicionais da proposta no grid de Adicionais de Proposta (Modal de Aprovação Gerencial)
        /// </summary>
        /// <param name="request">Objeto que representa os filtros</param> 
        /// <returns>Retorna a lista de Veículos e Opcionais da Proposta</returns>
        [HttpPost]
        [Route("ObterPropostaVeiculosOpcionais")]
        [ProducesResponseType(200, Type = typeof(List<VeiPropostaVeiculosOpcionaisModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<VeiPropostaVeiculosOpcionaisModel>> ObterPropostaVeiculosOpcionais(VeiPropostaVeiculosOpcionaisRequest request)
        {
            var response = this.Modulo.ObterPropostaVeiculosOpcionais(request);
            return Ok(response);
        }

        /// <summary>
        ///     Método usado para retornar os dados da proposta e negociação no grid de Proposta e Negociação (Modal de Aprovação Gerencial)
        /// </summary>
        /// <param name="request">Objeto que representa os filtros</param>
        /// <returns>Retorna uma lista de PropostaNeogociacaoModel</returns>
        [HttpPost]
        [Route("ObterAprovacaoGerencialPropostaNegociacao")]
        [ProducesResponseType(200, Type = typeof(List<PropostaNeogociacaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<IEnumerable<PropostaNeogociacaoModel>> ObterAprovacaoGerencialPropostaNegociacao([FromBody] NegociacaoRequest request)
        {
            // The module method ends in "Async" but is called without awaiting and its result is
            // used directly as an enumerable.
            var response = this.Modulo.ObterAprovacaoGerencialPropostaNegociacaoAsync(request.Empresa, request.Revenda, request.Proposta, request.Veiculo, request.Pedido, request.Chassi);
            // An empty or null result is turned into 412 with the text "Registro não encontrado"
            // instead of an empty list. The client must handle that status as "no proposal or
            // negotiation matched the given company, dealership, proposal, vehicle, order or
            // chassis".
            if (!response.IsAny())
            {
                return StatusCode(StatusCodes.Status412PreconditionFailed, "Registro não encontrado");
            }
            return Ok(response);
        }

        /// <summary>
        ///     Método usado para retornar os dados de Receitas e Despesas
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="proposta">Código da proposta</param>
        /// <returns>Retorna uma lista de ReceitaDespesasFIModel</returns>
        [HttpGet]
        [Route("ObterReceitaDespesasFI/{empresa}/{revenda}/{proposta}")]
        [ProducesResponseType(200, Type = typeof(List<ReceitaDespesasFIModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ReceitaDespesasFIModel>> ObterReceitaDespesasFI(int empresa, int revenda, int proposta)
        {
            return Ok(this.Modulo.ObterReceitaDespesasFI(empresa, revenda, proposta));
        }

        /// <summary>
        /// Seleciona clientes filtrando por codigo e nome
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelecionaClienteFiltro")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaClienteFiltro(DadosClienteModulo pFiltro)
        {
            // The selection is built from the filter and limited to the "Cod;Nome" columns. The
            // row selection only exists after execute() runs below, so the object must be executed
            // before it is returned or the client gets an unfilled selection.
            var retorno = DadosClienteModulo.SelRegistroAprGerCliente(pFiltro, false, "Cod;Nome", 2);
            // Without this call the SelRegistro would be returned unexecuted.
            retorno.execute();
            return Ok(retorno);
        }

        /// <summary>
        /// Selecionar Revenda Filtro
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <param name="usuario"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SelecionarRevendaFiltro")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public SelRegistro SelecionarRevendaFiltro(GerRevendaModulo pFiltro, int usuario)
        {
            // A new module is built from the company and dealership of the filter, and the same
            // filter is then passed again as the search argument. The usuario value comes from the
            // query string, not from the body.
            var revenda = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);
            return revenda.SelRegistroGetRevenda(pFiltro, usuario, true);
        }

        /// <summary>
        ///     Método usado para retornar uma lista com os resultados das propostas
        /// </summary>
        /// <param name="request">Objeto que representa os filtros</param>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="usuario">Código do usuario</param>
        /// <returns>Retorna uma lista de objetos ApGerResultadoModel</returns>
        [HttpPost]
        [Route("ObterResultado/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(List<ApGerResultadoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ApGerResultadoModel>> ObterResultado([FromBody] AprovacaoGerencialPropostaRequest request, int empresa, int revenda, int usuario)
        {
            // The request DTO is turned into the filter model the module expects before the
            // search. Any new filter field has to be copied in ConvertRequestToModel or it will be
            // ignored here.
            var model = new AprovacaoGerencialFiltroModel();
            model.ConvertRequestToModel(request);

            // A fresh OfiFichaSeguimentoModulo is passed in on every call so the result search can
            // use follow-up sheet data. The module does not create its own instance.
            var response = this.Modulo.ObterResultado(model, empresa, revenda, usuario, new OfiFichaSeguimentoModulo());
            return Ok(response);
        }

        /// <summary>
        ///     Método usado para retornar uma lista de avaliações da proposta
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="proposta">Código da proposta</param>
        /// <returns>Retorna uma lista de objetos VeiAvaliacaoPropostaGer</returns>
        [HttpGet]
        [Route("ObterAvaliacoes/{empresa}/{revenda}/{proposta}")]
        [ProducesResponseType(200, Type = typeof(List<VeiAvaliacaoPropostaGer>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<VeiAvaliacaoPropostaGer>> ObterAvaliacoes(int empresa, int revenda, int proposta)
        {
            var response = this.Modulo.ObterAvaliacoes(empresa, revenda, proposta);
            return Ok(response);
        }

        /// <summary>
        ///     Método usado para retornar uma lista de negociações da proposta
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da revenda</param>
        /// <param name="proposta">Código da proposta</param>
        /// <returns>Retorna uma lista de objetos NegociacaoPropostaGerModel</returns>
        [HttpGet]
        [Route("ObterNegociacoes/{empresa}/{revenda}/{proposta}")]
        [ProducesResponseType(200, Type = typeof(List<NegociacaoPropostaGerModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<NegociacaoPropostaGerModel>> ObterNegociacoes(int empresa, int revenda, int proposta)
        {
            var response = this.Modulo.ObterNegociacoes(empresa, revenda, proposta);

            return Ok(response);
        }

        /// <summary>
        ///     Método usado para retornar os dados do Grid de Avaliação
        /// </summary>
        /// <returns></returns>
        [HttpGet("ObterAprovacaoGerencialPropostaListaAvaliacao/{empresa}/{revenda}/{proposta}")]
        [ProducesResponseType(200, Type = typeof(IEnumerable<AprovacaoGerencialPropostaAvaliacaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<IEnumerable<AprovacaoGerencialPropostaAvaliacaoModel>> ObterAprovacaoGerencialPropostaListaAvaliacao(int empresa, int revenda, int proposta)
        {
            var response = this.Modulo.ObterAprovacaoGerencialPropostaListaAvaliacao(empresa, revenda, proposta);
            return Ok(response);
        }


        /// <summary>
        ///     Método usado para retornar se a proposta pode ser reaberta e caso possa, se pode estornar o FI e Titulo Receber (ABA INSTITUIÇÃO FINANCEIRA)
        /// </summary>
        /// <param name="request">Objeto que representa os filtros</param> 
        /// <returns>Retorna o objeto ReabrirPropostaResponse</returns>
        [HttpPost("ReabrirProposta")]
        [ProducesResponseType(200, Type = typeof(ReabrirPropostaResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ReabrirPropostaResponse> ReabrirProposta([FromBody] ReabrirPropostaRequest request)
        {
            // Reopening, including the check of whether financing and receivable entries may be
            // reversed, is done entirely in the application module. The controller only relays its
            // response.
            var response = new AprovacaoGerencialApplicationModulo().ReabrirProposta(request);
            return Ok(response);
        }

        /// <summary>
        /// Carrega dados Listar Motivos  Venda perdida
        /// </summary>
        ///<param name="empresa"></param>
        ///<param name="revenda"></param>
        /// <returns>Retorna um objeto ComboGerMotivo</returns>
        [HttpGet("ListarMotivosVendaPerdida/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(IEnumerable<ComboGerMotivo>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<IEnumerable<ComboGerMotivo>> ListarMotivosVendaPerdida(int empresa, int revenda)
        {
            // Only reasons of type "V" are listed, which limits the combo to lost-sale reasons for
            // the given company and dealership.
            return Ok(new GerMotivoModulo().RetornaListaGerMotivo(empresa, revenda, new string[] { "V" }));
        }

        /// <summary>
        ///     Método usado para listar os/as últimas propostas do cliente pesquisado, onde o filtro de data pode ser informado ou não
        /// </summary>
        /// <param name="request">Objeto que representa os filtros</param> 
        /// <returns>Retorna uma lista do objeto ListarUltimasPropostasResponse</returns>
        [HttpGet("ListarUltimasPropostas")]
        [ProducesResponseType(200, Type = typeof(IEnumerable<ListarUltimasPropostasResponse>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<IEnumerable<ListarUltimasPropostasResponse>> ListarUltimasPropostas([FromQuery] ListarUltimasPropostasRequest request)
        {
            var response = new AprovacaoGerencialApplicationModulo().ListarUltimasPropostas(request);
            return Ok(response);
        }

        /// <summary>
        ///     Método usado para executar a ação de rejeitar negociação
        /// </summary>
        /// <param name="request">Objeto que representa os filtros</param> 
        /// <returns>Retorna uma string</returns>
        [HttpPost("RejeitarNegociacao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> RejeitarNegociacao([FromBody] RejeitarNegociacaoRequest request)
        {
            // The action always answers with a fixed success text once the call returns. Failures
            // reach the client only as exceptions handled by the filter.
            new AprovacaoGerencialApplicationModulo().RejeitarNegociacao(request);
            return Ok("Operação realizada com sucesso");
        }


        /// <summary>
        ///     Método usado para realizar a renegociacao de proposta
        /// </summary>
        /// <param name="request">Objeto que representa os filtros</param> 
        /// <returns>Retorna o objeto RenegociarNegociacaoResponse</returns>
        [HttpPost("RenegociarProposta")]
        [ProducesResponseType(200, Type = typeof(RenegociarNegociacaoResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<RenegociarNegociacaoResponse> RenegociarProposta([FromBody] RenegociarNegociacaoRequest request)
        {
            // Renegotiation creates its response in the application module, and this action passes
            // it through unchanged.
            var response = new AprovacaoGerencialApplicationModulo().RenegociarProposta(request);
            return Ok(response);
        }


        /// <summary>
        ///     Método usado para imprimir a proposta
        /// </summary>
        /// <param name="request">Objeto que representa os filtros</param> 
        /// <returns>Retorna uma FileContentResult</returns>
        [HttpPost("ImprimirProposta")]
        [ProducesResponseType(200, Type = typeof(FileContentResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public FileResult ImprimirProposta([FromBody] AprovacaoGerencialPropostaBaseRequest request)
        {
            // The PDF bytes are produced before any header is set, so a failure while generating
            // them leaves the response headers untouched.
            var bytes = new AprovacaoGerencialApplicationModulo().ImprimirProposta(request);
            var cd = new ContentDisposition
            {
                FileName = $"Proposta_{request.Proposta}.pdf",
                Inline = true
            };

            // Content-Disposition is written by hand so the PDF gets an inline disposition and the
            // client can show it in place instead of saving it. File() is given no download name,
            // since one would make it set its own attachment disposition in place of this header.
            Response.Headers.Add(HeaderNames.ContentDisposition, cd.ToString());
            // nosniff tells the browser to trust the declared PDF content type and not guess a
            // different one from the bytes.
            Response.Headers.Add(HeaderNames.XContentTypeOptions, "nosniff");

            // The file name is built from request.Proposta, so a request without a proposal number
            // still succeeds and yields a name like "Proposta_0.pdf" when the number is zero.
            return File(bytes, MediaTypeNames.Application.Pdf);
        }

        /// <summary>
        /// Faz a seleção dos registros do bancos e agencia da tela aba proposta para aba formas de pagamento
        /// </summary>
        /// <param name="request"></param>
        [HttpPostBeltaro("SelRegistroSelRegistroBancosAg", 412)]
        public ActionResult<SelRegistro> SelRegistroSelRegistroBancosAg(SelRegistroBancosAgModel request)
        {
            return Ok(this.Modulo.SelRegistroSelRegistroBancosAg(request));
        }

        /// <summary>
        /// The client, financing company and guarantor codes are bound as simple values, not from a
        /// body. These actions use the custom HttpPostBeltaro attribute, which takes 412 as its
        /// second argument.
        /// </summary>
        [HttpPostBeltaro("ClientesEmissaoBoleto", 412)]
        public ActionResult<List<ClienteEmissaoBoletoModel>> ClientesEmissaoBoleto(int Cliente, int Financeira, int ClienteAvalista)
        {
            return Ok(this.Modulo.ClientesEmissaoBoleto(Cliente, Financeira, ClienteAvalista));
        }

        /// <summary>
        /// Imprime a proposta
        /// </summary>
        /// <param name="request"></param>
        [HttpPostBeltaro("Reimprimir", 412)]
        public ActionResult<string> Reimprimir(RequestPropostaModel request)
        {
            // The reprint result is returned as text produced by the module.
            return Ok(this.Modulo.Reimprimir(request));
        }

        /// <summary>
        /// Imprime uma proposta
        /// </summary>
        /// <param name="request"></param>
        [HttpPostBeltaro("ImprimirRestante", 412)]
        public ActionResult<string> ImprimirRestante(RequestPropNegociacaoModel request)
        {
            // Prints the rest of the proposal for the negotiation given in the request and returns
            // the module's text.
            return Ok(this.Modulo.ImprimirRestante(request));
        }

        /// <summary>
        ///     Método usado para emitir os bloquetos da proposta
        /// </summary>
        /// <param name="request">Objeto que representa os filtros</param> 
        /// <returns>Retorna uma FileContentResult</returns>
        [HttpPostBeltaro("EmitirBloquetos", 412)]
        public ActionResult<byte[]> EmitirBloquetos(EmitirBloquetosRequestModel request)
        {
            // The payment slip output is produced first, and its Arquivo field decides whether a
            // file is sent.
            var response = this.Modulo.EmitirBloquetos(request);
            // When the module produces no file, the action returns null and no PDF body is
            // written. Callers must treat an empty reply as "nothing to issue" and not as an
            // error, since no 412 or message is sent.
            if (response.Arquivo is null)
            {
                return null;
            }

            var cd = new ContentDisposition
            {
                FileName = $"Bloqueto_{request.Proposta}.pdf",
                Inline = true
            };

            // Same inline disposition and nosniff headers as ImprimirProposta. No name is passed to
            // File(), so the header is not replaced by an attachment disposition.
            Response.Headers.Add(HeaderNames.ContentDisposition, cd.ToString());
            Response.Headers.Add(HeaderNames.XContentTypeOptions, "nosniff");

            return File(response.Arquivo, MediaTypeNames.Application.Pdf);
        }

        /// <summary>
        /// Serviço responsável por receber os dados da tela do modal de agendamento de retirada de veículos
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("AbrirTelaAgendaEntrega")]
        public ActionResult<AbrirTelaAgendaEntregaResponse> AbrirTelaAgendaEntrega(AbrirTelaAgendaEntregaRequest request)
        {
            // The data for the delivery scheduling modal is built by the module from the request
            // and returned as is.
            return Ok(this.Modulo.AbrirTelaAgendaEntrega(request));
        }
    }
}
