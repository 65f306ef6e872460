/*
 * Exposes HTTP endpoints under the Veiculos/SaidaVeiculo route. Each action hands its input to a
 * module object and wraps what comes back in a 200 response. Most actions call the
 * SaidaVeiculosModulo held in the modulo field. Lookup lists, combos, payment conditions, contacts
 * and reservations go to other modules, some kept in fields and some created inside the action.
 * Each action catches its own errors: most let ExceptionManager choose the status and body, while
 * three always answer 400 with a message from Conexao. FinalizacaoSaidaVeiculos is the one action
 * whose helper modules are built on the main module's ConexaoTransacao.
 */
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.Veiculo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.DTO.Results.BeltaroPromo.Motor;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Seguranca;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculos.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.VeiculoCompartilhado.Modulo;
using MelveLin.Utils.Model;
using MelveLin.Utils.Enums;

namespace MelveLin.Controllers.Veiculos
{
    [Route(rota)]
    [ApiController]
    public partial class SaidaVeiculosController : MelveLinControllerBase<SaidaVeiculosController>
    {
        #region Metodos
        /// <summary>
        /// The class-level [Route] attribute reads this constant, so each action route below is
        /// appended to it. For example, ConsultaSaidaVeiculos is served at
        /// Veiculos/SaidaVeiculo/ConsultaSaidaVeiculos.
        /// </summary>
        private const string rota = "Veiculos/SaidaVeiculo";
        /// <summary>
        /// The main module. Most actions call it, and FinalizacaoSaidaVeiculos also reads its
        /// ConexaoTransacao. Field initializers run when the controller is constructed, and ASP.NET
        /// Core by default builds a controller for each request, so these instances are not shared
        /// between requests.
        /// </summary>
        private readonly SaidaVeiculosModulo modulo = new SaidaVeiculosModulo();
        /// <summary>
        /// Each of the lookup modules from here down is used by one action only; several other
        /// modules are created inside their actions instead of being held in fields.
        /// </summary>
        private readonly VeiSituacaoModulo veiSituacaoModulo = new VeiSituacaoModulo();
        private readonly FatTipoTransacaoModulo fatTipoTransacaoModulo = new FatTipoTransacaoModulo();
        private readonly GerCodigoTributacaoModulo gerCodTributacaoModulo = new GerCodigoTributacaoModulo();
        private readonly GerObservacaoPadraoModulo gerObservacaoPadraoModulo = new GerObservacaoPadraoModulo();
        private readonly FatViaTransporteModulo fatViaTransporteModulo = new FatViaTransporteModulo();
        private readonly VeiLocalizacaoModulo veiLocalizacaoModulo = new VeiLocalizacaoModulo();
        private readonly GerEstadoModulo gerEstadoModulo = new GerEstadoModulo();
        private readonly BeltaroPromoMotorPagamentoModulo beltaroPromoMotorPagamento = new BeltaroPromoMotorPagamentoModulo();
        /// <summary>
        /// Having no access modifier, this field is private like the others; only
        /// ObterDetalheReservaPedido uses it.
        /// </summary>
        VeiPedidoModulo moduloVeiPedido = new VeiPedidoModulo();

        /// <summary>
        /// Under [ApiController], complex parameters such as this model are bound from the JSON
        /// request body.
        /// </summary>
        [HttpPost]
        [Route("ConsultaSaidaVeiculos")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaSaidaVeiculosResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ConsultaSaidaVeiculosResult>> ListaRegistrosVeiVeiculo(ParametrosConsultaSaidaVeiculosModel parametros)
        {
            try
            {

                // Nothing is checked here; the parameters go straight to the module, and any
                // validation error has to come back as an exception.
                return Ok(modulo.ConsultaSaidaVeiculos(parametros));
            }
            catch (Exception e)
            {
                // ExceptionManager turns the exception into a status code and a body. If its
                // StatusCode is null the action answers 500; if the exception maps to 412, the
                // client gets 412 with result.Value as the body. The other actions with this catch
                // block behave the same way.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("CalculaTotalDaNota")]
        [ProducesResponseType(200, Type = typeof(ValorTotalSaidaVeiculosResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ValorTotalSaidaVeiculosResult> CalculaTotalDaNota(AlteraValorTotalSaidaVeiculosModel parametros)
        {
            try
            {

                // The module works out the note total from the altered values in the model and
                // returns it as a ValorTotalSaidaVeiculosResult.
                return Ok(modulo.CalculaTotalDaNota(parametros));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("TransacaoSaidaVeiculos")]
        [ProducesResponseType(200, Type = typeof(SaidaVeiculosTransacaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SaidaVeiculosTransacaoModel> TransacaoSaidaVeiculos(ConsultaTransacoesModel parametros)
        {
            try
            {

                // Unlike most actions, a failure here does not go through ExceptionManager.
                return Ok(modulo.TransacaoSaidaVeiculos(parametros));
            }
            catch (Exception e)
            {
                // The status is always 400 and the body is the user message built by the Conexao
                // singleton, so an error that ExceptionManager would map to 412 or 500 reaches the
                // client as 400.
                var conexao = Conexao.GetInstance();
                var json = conexao.RetornaMensagemUsuario(e);
                return StatusCode(400, json);
            }
        }

        [HttpPost]
        [Route("RetornaTransacaoEscolhida")]
        [ProducesResponseType(200, Type = typeof(TransacaoSaidaVeiculosResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<TransacaoSaidaVeiculosResult> RetornaTransacaoEscolhida(ModelTransacaoEscolhida model)
        {
            try
            {

                // The request model only carries two values; the action unpacks them and passes
                // them as separate arguments. A null member is passed on as null, because nothing
                // is checked here.
                return Ok(modulo.RetornaTransacaoEscolhida(model.TransacaoSaidaVeiculos, model.ValoresParaTransacao));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Usuario comes from the last route segment. A segment that is not an integer fails model
        /// binding, and [ApiController] answers 400 before the action runs.
        /// </summary>
        [HttpGet]
        [Route("ObterInputsSaidaVeiculos/{Usuario}")]
        [ProducesResponseType(200, Type = typeof(ObterInputsSaidaVeiculosModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ObterInputsSaidaVeiculosModel> ObterInputsSaidaVeiculos(int Usuario)
        {
            try
            {

                // The module builds the input data for the screen from the user number alone.
                return Ok(modulo.ObterInputsSaidaVeiculos(Usuario));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// All four segments are required to match this route. ufCliente reaches the module as the
        /// raw string from the URL, with no format check here.
        /// </summary>
        [HttpGet]
        [Route("VerificaMensagemIndicaPresenca/{indicadorPresenca}/{ufCliente}/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(ObterInputsSaidaVeiculosModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ObterInputsSaidaVeiculosModel> VerificaMensagemIndicaPresenca(int indicadorPresenca, string ufCliente, int empresa, int revenda)
        {
            try
            {

                return Ok(modulo.VerificaMensagemIndicaPresenca(indicadorPresenca, ufCliente, empresa, revenda));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroTipoSituacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoSituacao(SelRegistroVeiSituacaoRequest pFiltro)
        {
            try
            {

                // The filter goes to VeiSituacaoModulo, not to the main module.
                return Ok(veiSituacaoModulo.SelRegistroSituacao(pFiltro));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroTransacaoEntrada")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacao(BuscaSelRegistro filtro)
        {

            try
            {

                // The arguments 0 and false are fixed for every call, so a client can change only
                // the filter.
                return Ok(fatTipoTransacaoModulo.SelRegistroTipoTransacao(filtro, 0, false));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Routing uses the attribute, so this action is served at RetornaListaCombustivel whatever
        /// the method is named.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaCombustivel")]
        [ProducesResponseType(200, Type = typeof(List<ListaFixaCombustivel>))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ListaFixaCombustivel>> RetornaListaFormularioVW()
        {

            try
            {

                // The list comes from the module's ListaFixaCombustivel, and no input is needed.
                return Ok(modulo.ListaFixaCombustivel());
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }


        /// <summary>
        /// No ProducesResponseType attributes are declared here, and the empresa route segment must
        /// be an integer.
        /// </summary>
        [HttpGet]
        [Route("RetornaComboCodigoTributacao/{empresa}")]
        public ActionResult<ComboGerCodigoTributacao> GetComboCodigoTributacao(int empresa)
        {
            try
            {
                return Ok(gerCodTributacaoModulo.GetComboGerCodigoTributacao(empresa));
            }
            catch (Exception e)
            {
                // As in TransacaoSaidaVeiculos, every failure becomes a 400 carrying the Conexao
                // user message.
                var conexao = Conexao.GetInstance();
                var json = conexao.RetornaMensagemUsuario(e);
                return StatusCode(400, json);
            }
        }

        [HttpGet]
        [Route("RetornaListaFixaMotivoDesoneracaoICMS")]
        [ProducesResponseType(200, Type = typeof(List<ListaSelectModel>))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ListaSelectModel>> RetornaListaFixaMotivoDesoneracaoICMS()
        {
            try
            {
                // The options are built in memory from MotivoDesoneracaoEnum, with no module
                // involved, so adding a member to that enum adds an option to this list.
                return Ok(EnumExtension.ObterOpcoesSelectDeEnum<MotivoDesoneracaoEnum>());
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("CalculaValorICMSDesonerado")]
        [ProducesResponseType(200, Type = typeof(decimal))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<decimal> CalculaValorICMSDesonerado(CalculaValorIcmsDesoneradoRequest request)
        {
            try
            {
                // The response body is a bare decimal, not a result object.
                return Ok(modulo.CalculaValorICMSDesonerado(request));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpGet]
        [Route("RetornaListaObservacaoPadrao/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<GerObservacaoPadraoModel>))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<GerObservacaoPadraoModel>> ObterListaGerObservacaoPadrao(int Empresa, int Revenda)
        {
            try
            {
                // The third argument is null on every request; only Empresa and Revenda come from
                // the route.
                return Ok(gerObservacaoPadraoModulo.ObterListaGerObservacaoPadrao(Empresa, Revenda, null));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpGet]
        [Route("RetornaListaFatTipoTransporte")]
        [ProducesResponseType(200, Type = typeof(List<FatViaTransporteModel>))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<FatViaTransporteModel>> RetornaListaFatTipoTransporte()
        {
            try
            {
                // The action takes no parameters, so every caller gets the same list.
                return Ok(fatViaTransporteModulo.GetFatViaTransporte());
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroLocalizacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroLocalizacao([FromBody] DTO.Models.Veiculo.Cadastro.SelRegistroLocalizacaoRequest pFiltro)
        {
            try
            {

                // [FromBody] sets the binding source explicitly. The type is fully qualified, so
                // it resolves to the Cadastro request model.
                return Ok(veiLocalizacaoModulo.SelRegistroLocalizacao(pFiltro));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroUfEmbarque")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ComboGerEstado> SelRegistroUfEmbarque()
        {
            try
            {

                // This action is a POST but reads no input; the module supplies the object that is
                // returned.
                var pFiltro = gerEstadoModulo.SelRegistroGerEstado();
                // execute() runs before Ok, so the response is serialized from the object's state
                // after execution. Returning it first would send it without whatever execute()
                // loads.
                pFiltro.execute();

                return Ok(pFiltro);
            }
            catch (Exception e)
            {
                // Failures here also always answer 400 with the Conexao message.
                var conexao = Conexao.GetInstance();
                var json = conexao.RetornaMensagemUsuario(e);
                return StatusCode(400, json);
            }
        }


        [HttpPost]
        [Route("RetornaOpcionaisSaidaVeiculos")]
        [ProducesResponseType(200, Type = typeof(List<VeiOpcionalModeloCompletoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<VeiOpcionalModeloCompletoModel>> RetornaOpcionaisSaidaVeiculos(string chassi)
        {
            try
            {
                // The module is created fresh for this call rather than kept in a field.
                var veiOpcionalModeloModulo = new VeiOpcionalModeloModulo();
                return Ok(veiOpcionalModeloModulo.RetornaOpcionaisSaidaVeiculos(chassi));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("VerificaNotaFiscalVeiculo")]
        [ProducesResponseType(200, Type = typeof(VerificaNotaFiscalResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<VerificaNotaFiscalResult> VerificaNotaFiscalVeiculo(VerificaNotaFiscalModel model)
        {
            try
            {
                // The model is passed unchanged to the module, and the module's
                // VerificaNotaFiscalResult is returned as is.
                return Ok(modulo.VerificaNotaFiscalVeiculo(model));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("ConfirmarSaidaDeVeiculo")]
        [ProducesResponseType(200, Type = typeof(DadosAdicionaisParaFinalizarSaidaDeVeiculo))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<DadosAdicionaisParaFinalizarSaidaDeVeiculo> ConfirmarSaidaDeVeiculo(ConfirmarSaidaDeVeiculoModel parametros)
        {
            try
            {
                // Seven helper modules are created for each call with their parameterless
                // constructors and passed, before parametros, in the order the module method
                // expects. None of them receives the main module's ConexaoTransacao, unlike in
                // FinalizacaoSaidaVeiculos.
                return Ok(modulo.ConfirmarSaidaDeVeiculo(new CacContatoModulo(), new OfiAtendimentoModulo(), new NegociacaoFaaModulo(), new OfiFormaPagamentoModulo(), new AtendimentoBalcaoModulo(), new PecArmazenagemDevolucaoModulo(), new FormasPagamentoModulo(), parametros));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("FinalizacaoSaidaVeiculos")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> FinalizacaoSaidaVeiculos(ConfirmarSaidaDeVeiculoModel parametros)
        {

            try
            {

                // C# evaluates arguments left to right before the method body runs. Each helper
                // module is therefore built on the value ConexaoTransacao holds at that moment,
                // not on any value FinalizacaoSaidaVeiculos sets later. The same model type is
                // used by ConfirmarSaidaDeVeiculo, so a client can send one body to both routes.
                return Ok(modulo.FinalizacaoSaidaVeiculos(parametros, new CacContatoModulo(modulo.ConexaoTransacao), new OfiAtendimentoModulo(modulo.ConexaoTransacao), new NegociacaoFaaModulo(modulo.ConexaoTransacao), new OfiFormaPagamentoModulo(modulo.ConexaoTransacao), new PecArmazenagemDevolucaoModulo(modulo.ConexaoTransacao), new CompartilhadoPecasFaturamentoModulo(modulo.ConexaoTransacao)));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpGet]
        [Route("DeletarContato/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(DadosAdicionaisParaFinalizarSaidaDeVeiculo))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<DadosAdicionaisParaFinalizarSaidaDeVeiculo> DeletarContato(int empresa, int revenda, long contato)
        {
            try
            {
                // A new contact module is created for each call; contato is a long, so it accepts
                // identifiers larger than an int can hold.
                var cacContatoModulo = new CacContatoModulo();
                cacContatoModulo.DeletarContato(empresa, revenda, contato);

                // If the deletion does not throw, the client gets 200 with an empty body; nothing
                // about the deleted contact is returned.
                return Ok();
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("FormasPagamento")]
        [ProducesResponseType(200, Type = typeof(FormasPagamentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<FormasPagamentoModel> ListaCondicoesPagamento(DadosCondicoesPagamentoModel model)
        {
            try
            {
                // This action builds FormasPagamentoModulo on a ProcessaFechamentoOsModulo.
                // Orcamentos and BotaoOkCondicoesPagamento use its parameterless constructor
                // instead.
                var ret = new FormasPagamentoModulo(new ProcessaFechamentoOsModulo()).ListaCondicoesPagamento(model);
                return Ok(ret);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("Orcamentos")]
        [ProducesResponseType(200, Type = typeof(List<RetornoOrcamentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        public ActionResult<List<RetornoOrcamentoModel>> ListaOrcamento(DadosCondicoesPagamentoModel model)
        {
            try
            {
                // The request model is the same DadosCondicoesPagamentoModel that FormasPagamento
                // takes, but this call returns the quote data for the payment conditions.
                var ret = new FormasPagamentoModulo().RetornaDadosOrcamentoCondicoesPagamento(model);
                return Ok(ret);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }

        [HttpPost]
        [Route("CondicoesPagamento/ValorPagamento/AlteraValores")]
        [ProducesResponseType(200, Type = typeof(BeltaroPromoMotorPagamentoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<BeltaroPromoMotorPagamentoResult> AlteraValoresBeltaroPromo(BeltaroPromoMotorPagamentoRequest request)
        {
            try
            {
                // The altered value is computed first, because the next step takes it as input.
                var valorAlterado = new ValorPagamentoModulo().RetornaValorAlterado(request);

                // The promotion engine receives both the request and the computed value. The
                // response is valorAlterado as it stands after this call, and if this call throws,
                // the error path runs and no value is sent.
                beltaroPromoMotorPagamento.AlteraValoresBeltaroPromo(request, valorAlterado);

                return Ok(valorAlterado);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// On a GET, both nullable parameters come from the query string. Either or both may be
        /// missing, and the module then receives null for them.
        /// </summary>
        [HttpGet()]
        [Route("CondicoesPagamento/ValorPagamento/AlteraNumeroDiasOuData")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(503, Type = typeof(string))]
        public ActionResult<object> AlteraValorDias(DateTime? dataPagamento, int? numeroDias)
        {
            try
            {
                // This local variable hides the modulo field inside this method, so here modulo
                // means the ValorPagamentoModulo and not the SaidaVeiculosModulo.
                var modulo = new ValorPagamentoModulo();
                return Ok(modulo.RetornaNumeroDiasDeAcordoComAData(dataPagamento, numeroDias));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("CondicoesPagamento/BotaoOkCondicoesPagamento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        public ActionResult<string> BotaoOkCondicoesPagamento(DadosConfirmarPagamentosModel model)
        {
            try
            {
                // The fixed success text is returned only if saving completes without throwing.
                // The saved data itself is not echoed back.
                new FormasPagamentoModulo().SalvarInformacoesCondicaoPagamento(model);
                return Ok("Dados salvos com sucesso!");
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }

        [HttpGet]
        [Route("RetornaComboboxSimplesVendedor")]
        [ProducesResponseType(200, Type = typeof(List<FatVendedorConsultaSimplesModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<FatVendedorConsultaSimplesModel>> RetornaComboboxSimplesVendedor()
        {
            try
            {

                // A new FatVendedorModulo is built for each call, and the seller list takes no
                // filter.
                return Ok(new FatVendedorModulo().RetornaComboboxSimplesVendedor());
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost()]
        [Route("ObterDetalheReservaPedido")]
        [ProducesResponseType(200, Type = typeof(List<VeiPropostaPedidoModel>))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<VeiPropostaPedidoModel>> ObterDetalheReservaPedido(VeiReservaPedidoFiltroModel filtro)
        {
            try
            {
                // The only use of the moduloVeiPedido field: the filter from the body goes
                // straight to it and the proposal list comes back unchanged.
                return Ok(moduloVeiPedido.ObterDetalheReservaPedido(filtro));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        #endregion
    }
}
