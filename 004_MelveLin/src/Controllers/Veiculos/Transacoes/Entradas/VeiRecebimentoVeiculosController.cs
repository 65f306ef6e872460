/*
 * Serves the HTTP endpoints of the vehicle-receiving entry screen under one route prefix. Almost
 * every action hands its bound input to a business module and wraps the module's answer in 200 OK.
 * Most screen logic goes to VeiRecebimentoVeiculosModulo (modulo) or
 * VeiApplicationRecebimentoVeiculosModulo (moduloApplication). The remaining actions feed lookup
 * lists and selection grids from finance, billing, parts, workshop, general-registry and vehicle
 * modules; some of these are kept in fields and some are created inside the call. Errors take one
 * of two paths: the Conexao path always answers 400 with a user message, while the
 * ExceptionManager path uses the status carried by its error model, defaulting to 500.
 */
using System.Collections.Generic;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Application.Veiculos;
using MelveLin.Financeiro.Modulo;
using MelveLin.Pecas.Modulos;
using System;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Infra;
using MelveLin.Utils.Enums;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.Utils.CNPComponentes;
using System.Net;
using System.Net.Http;
using MelveLin.VeiculoCompartilhado.Modulo;
using VeiModeloModulo = MelveLin.Veiculo.Modulo.VeiModeloModulo;
using MelveLin.CRM.Compartilhado;
using MelveLin.Utils.Model;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Compartilhado;
using MelveLin.Veiculos.Modulos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Veiculo;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Veiculos.Transacoes.Entradas
{
    [Route("Veiculos/Transacoes/Entradas/RecebimentoVeiculos")]
    [ApiController]
    public partial class VeiRecebimentoVeiculosController : ControllerBase
    {
        /// <summary>
        /// Main module for this screen, used by the note consultation, fixed-list, used-vehicle
        /// parameter, tab-visibility and vehicle-selection actions. ASP.NET Core builds a new
        /// controller for each request by default, so this instance and every other field
        /// initializer below run once per request.
        /// </summary>
        private readonly VeiRecebimentoVeiculosModulo modulo = new VeiRecebimentoVeiculosModulo();
        private const string rota = "Veiculos/Transacoes/Entradas/RecebimentoVeiculos";

        /// <summary>
        /// POST action. [ApiController] binds the complex parametros argument from the JSON body.
        /// The module returns the simplified list of invoices offered for vehicle receipt, and that
        /// list is sent back unchanged. Any exception is answered with status 400 and the message
        /// Conexao derives from it, whatever the exception type.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ConsultaSimplificadaNotasParaRecebimentoDeVeiculos")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaSimplificadaRecebimentoVeiculosResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaSimplificadaRecebimentoVeiculosResult>> ConsultaSimplificadaNotasParaRecebimentoDeVeiculos(ParametrosConsultaNotaFiscalRecebimentoVeiculos parametros)
        {
            try
            {
                return Ok(this.modulo.ConsultaSimplificadaNotasParaRecebimentoDeVeiculos(parametros));
            }
            catch (Exception e)
            {
                // RetornaMensagemUsuario on the object from Conexao.GetInstance() turns the
                // exception into the body text. The status code is fixed at 400 and does not
                // depend on the exception type. The same pattern recurs in the other actions that
                // catch through Conexao.
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Application-layer module behind the referenced-invoice check, vehicle import, NCM rate
        /// import, invoice import, branch list, label, presence indicator, transit checkbox and
        /// field-exit actions further down. All of these actions use this one instance within a
        /// request, and every one of them reports errors through the Conexao 400 path.
        /// </summary>
        VeiApplicationRecebimentoVeiculosModulo moduloApplication = new VeiApplicationRecebimentoVeiculosModulo();

        /// <summary>
        /// Loads the main data of the maintenance tab. The module does not hold its collaborators:
        /// fresh order, special-needs and fiscal-classification module instances are created here
        /// and passed on each call. Changing which collaborators the consultation uses therefore
        /// means changing this argument list. The declared result type is
        /// InformacoesSaidaVeiculosResult.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ConsultaPrincipalEntradaVeiculos")]
        [ProducesResponseType(200, Type = typeof(InformacoesSaidaVeiculosResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InformacoesSaidaVeiculosResult> ConsultaPrincipalEntradaVeiculos(ParametrosAbaManutencaoRecebimentoVeiculos parametros)
        {
            try
            {
                return Ok(this.modulo.ConsultaPrincipalEntradaVeiculos(parametros, 
                    new VeiPedidoModulo(),
                    new OfiNecessidadeEspecialModulo(),                    
                    new PecClassFiscalModulo()
                ));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Validates a referenced invoice through moduloApplication rather than modulo. The body is
        /// bound to VerificaNotaFiscalComplementarrequest, and the module's
        /// ValidaNotaFiscalReferenciadaResult is returned as is.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ValidaNotaFiscalReferenciada")]
        [ProducesResponseType(200, Type = typeof(ValidaNotaFiscalReferenciadaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValidaNotaFiscalReferenciadaResult> ValidaNotaFiscalReferenciada(VerificaNotaFiscalComplementarrequest request)
        {
            try
            {
                return Ok(this.moduloApplication.ValidaNotaFiscalReferenciada(request));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Asks AtendimentoBalcaoModulo whether the invoice described by the
        /// FatMovimentoCapaRequest already exists, passing true as the second argument; that flag
        /// is interpreted inside that module. A new module instance is created per call, and errors
        /// take the ExceptionManager path.
        /// </summary>
        [HttpPost]
        [Route("AbaNFComplementar/VerificarNF")]
        [ProducesResponseType(200, Type = typeof(NotaFiscalComplementarModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<NotaFiscalComplementarModel> VerificaNF(FatMovimentoCapaRequest model)
        {
            try
            {
                var resultado = new AtendimentoBalcaoModulo().GetNotaFiscalExistente(model, true);
                return Ok(resultado);
            }
            catch (Exception e)
            {
                // ExceptionManager is written twice because, inside a MelveLin namespace, the bare
                // name resolves to the MelveLin.ExceptionManager namespace and not to the class.
                // The returned model can carry a status code. When it is null, ?? falls back to
                // 500 (InternalServerError); for example, a model with StatusCode 412 yields 412.
                // Value becomes the response body.
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// GET with no input that returns the module's fixed list of transaction subtypes.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaListaSubTipoTransacao")]
        [ProducesResponseType(200, Type = typeof(List<ListaFixaSubTipoTransacao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaFixaSubTipoTransacao>> RetornaListaSubTipoTransacao()
        {
            try
            {
                return Ok(this.modulo.ListaFixaSubTipoTransacao());
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Billing module used only by RetornaListaFatFonteFornecedoras below.
        /// </summary>
        FatFonteModulo fatFonteFornecedorasModulo = new FatFonteModulo();

        /// <summary>
        /// GET with no input that returns GetFatFontesFornecedoras as a list of
        /// FatFontesFornecedorasModel.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaListaFatFonteFornecedoras")]
        [ProducesResponseType(200, Type = typeof(List<FatFontesFornecedorasModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatFontesFornecedorasModel>> RetornaListaFatFonteFornecedoras()
        {
            try
            {
                return Ok(this.fatFonteFornecedorasModulo.GetFatFontesFornecedoras());
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Billing salesperson module used only by ObterVendedores.
        /// </summary>
        FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();

        /// <summary>
        /// All three values come from route segments, so a call looks like
        /// ObterVendedores/1/2/true. A segment that cannot be converted to int or bool fails model
        /// binding, and [ApiController] answers 400 before the action body runs. The values are
        /// forwarded to the module unchanged.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterVendedores/{CodigoEmpresa}/{CodigoRevenda}/{RetornaFoto}")]
        [ProducesResponseType(200, Type = typeof(List<GestaoVendedorModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GestaoVendedorModel>> ObterVendedores(int CodigoEmpresa, int CodigoRevenda, bool RetornaFoto = false)
        {
            try
            {
                return Ok(this.fatVendedorModulo.ObterVendedores(CodigoEmpresa, CodigoRevenda, RetornaFoto));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Builds the select options directly from MotivoDesoneracaoEnum through
        /// EnumExtension.ObterOpcoesSelectDeEnum. No module or connection is involved, so the list
        /// depends only on that enum type.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaListaFixaMotivoDesoneracaoICMS")]
        [ProducesResponseType(200, Type = typeof(List<ListaSelectModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaSelectModel>> RetornaListaFixaMotivoDesoneracaoICMS()
        {
            try
            {
                return Ok(EnumExtension.ObterOpcoesSelectDeEnum<MotivoDesoneracaoEnum>());
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Finance origin module that runs the query for SelRegistroOrigem. The action's body is
        /// bound to a separate FinOrigemModulo object, which only supplies the filter values read
        /// below.
        /// </summary>
        FinOrigemModulo finOrigemModulo = new FinOrigemModulo();
        /// <summary>
        /// Reads Empresa and Revenda from the posted object, and reads Selecionados through an
        /// explicit cast to BuscaSelRegistro, where that member is reached. The other arguments
        /// (false, 2 and an empty string) are fixed here, not taken from the caller. Because the
        /// return type is the non-generic ActionResult, the 200 body type is stated only by the
        /// ProducesResponseType attribute.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroOrigem")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroOrigem(FinOrigemModulo model)
        {
            try
            {
                return Ok(this.finOrigemModulo.SelecionarFinOrigem(model.Empresa, model.Revenda, ((BuscaSelRegistro)model).Selecionados, false, 2, ""));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// The bound filter both carries the criteria and runs the query:
        /// SelRegistroDepartamentoDestino is called on the filter with the filter itself as
        /// argument. No module field or new module instance is involved.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroDepartamentoDestino")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamentoDestino(SelRegistroDepartamentoFaaTransfereContatoEntreRevendas filtro)
        {
            try
            {
                return Ok(filtro.SelRegistroDepartamentoDestino(filtro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Exposed as SelRegistroMotivo while the method is named SelRegistroTodosDadosGerMotivo.
        /// The filter goes to a new GerMotivoModulo, and the second argument is fixed at 0.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroMotivo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTodosDadosGerMotivo(SelRegistroRetornaTodosDadosGerMotivo pFiltro)
        {
            try
            {
                return Ok(new GerMotivoModulo().SelRegistroTodosDadosGerMotivo(pFiltro, 0));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Module for fiscal-use invoice models, used only by SelregistroModeloNfUsoFiscal.
        /// </summary>
        FatModeloNfUsofiscalModulo modeloNFLivroFiscalModulo = new FatModeloNfUsofiscalModulo();

        /// <summary>
        /// Exposed as SelRegistroModeloNf. The filter is passed unchanged, and the SelRegistro the
        /// module builds is returned.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroModeloNf")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelregistroModeloNfUsoFiscal(SelregistroModeloNfFiscal pFiltro)
        {
            try
            {
                return Ok(this.modeloNFLivroFiscalModulo.SelregistroModeloNfUsoFiscal(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// GET returning the module's fixed list of modalities. ComboBoxModalidadeClick further
        /// down is a separate call that receives a modalidade value.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaListaModalidade")]
        [ProducesResponseType(200, Type = typeof(List<ListaFixaModalidade>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaFixaModalidade>> RetornaListaModalidade()
        {
            try
            {
                return Ok(this.modulo.ListaFixaModalidade());
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Transport-mode module, used only by RetornaListaFatTipoTransporte. The route uses the
        /// wording TipoTransporte while the module method is GetFatViaTransporte.
        /// </summary>
        FatViaTransporteModulo fatViaTransporteModulo = new FatViaTransporteModulo();
        [AcceptVerbs("GET")]
        [Route("RetornaListaFatTipoTransporte")]
        [ProducesResponseType(200, Type = typeof(List<FatViaTransporteModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatViaTransporteModel>> RetornaListaFatTipoTransporte()
        {
            try
            {
                return Ok(this.fatViaTransporteModulo.GetFatViaTransporte());
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }


        /// <summary>
        /// Vehicle payment module shared by the two proposal actions that follow, so both use the
        /// same instance within a request.
        /// </summary>
        VeiPagamentoModulo veiPagamentoModulo = new VeiPagamentoModulo();
        /// <summary>
        /// Builds the proposal selection grid for vehicle receipt from the posted filter, through
        /// veiPagamentoModulo.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroPropostasRecebimentoVeiculos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroPropostasRecebimentoVeiculos(SelRegistroPropostaRecebimentoVeiculos pFiltro)
        {
            try
            {
                return Ok(this.veiPagamentoModulo.SelRegistroPropostasRecebimentoVeiculos(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// GET whose campos parameter is not part of the route template. [ApiController] therefore
        /// binds it from the query string, as in SeparaCamposSelregistroPropostas?campos=.... The
        /// module turns that string into the returned SelRegistro. A missing campos reaches the
        /// module as null.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("SeparaCamposSelregistroPropostas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SeparaPropostasRecebimentoVeiculos(string campos)
        {
            try
            {
                return Ok(veiPagamentoModulo.SeparaPropostasRecebimentoVeiculos(campos));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Standard-observation module for ObterListaGerObservacaoPadrao. It is readonly, so it
        /// cannot be reassigned after the controller is built.
        /// </summary>
        readonly GerObservacaoPadraoModulo gerObservacaoPadraoModulo = new GerObservacaoPadraoModulo();
        /// <summary>
        /// Company and dealer come from route segments, as in RetornaListaObservacaoPadrao/1/3.
        /// Non-numeric segments are rejected with 400 by model binding before the call.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaListaObservacaoPadrao/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<GerObservacaoPadraoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerObservacaoPadraoModel>> ObterListaGerObservacaoPadrao(int Empresa, int Revenda)
        {
            try
            {
                return Ok(gerObservacaoPadraoModulo.ObterListaGerObservacaoPadrao(Empresa, Revenda));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }


        /// <summary>
        /// The using alias at the top fixes VeiModeloModulo to the type in MelveLin.Veiculo.Modulo,
        /// so this field uses that type no matter what the other imported namespaces hold.
        /// </summary>
        VeiModeloModulo veiModelo = new VeiModeloModulo();
        /// <summary>
        /// Here the template is written inside HttpPost instead of the AcceptVerbs/Route pair used
        /// elsewhere. The resulting URL has the same shape under the controller prefix. The filter
        /// goes to veiModelo unchanged.
        /// </summary>
        [HttpPost("SelRegistroVeiModeloComNovoUsado")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiModeloComNovoUsado(FiltroSelRegVeiModeloComNovoUsado pFiltro)
        {
            try
            {
                return Ok(this.veiModelo.SelRegistroVeiModeloComNovoUsado(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Edition module used only by SelRegistroEdicaoComModelo.
        /// </summary>
        VeiModeloEdicaoModulo veiModeloEdicaoModulo = new VeiModeloEdicaoModulo();

        /// <summary>
        /// Returns the edition selection grid, filtered with the model carried in
        /// SelRegistroEdicaoUtilizandoModelo.
        /// </summary>
        [HttpPost("SelRegistroEdicaoComModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEdicaoComModelo(SelRegistroEdicaoUtilizandoModelo pFiltro)
        {
            try
            {
                return Ok(this.veiModeloEdicaoModulo.SelRegistroEdicaoComModelo(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// A new VeiCategoriaVeiculoModulo is created for each call, and it returns the selection
        /// grid of active vehicle categories for the filter.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroCategoriaVeiculoAtivos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoriaVeiculoAtivos(SelRegistroCategoriaVeiculoModel pFiltro)
        {
            try
            {
                return Ok(new VeiCategoriaVeiculoModulo().SelRegistroCategoriaVeiculoAtivos(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// The body is bound to a VeiCombustivelModulo object that acts as the filter. A second,
        /// new VeiCombustivelModulo runs the query with that object and a fixed second argument of
        /// 1.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroCombustivel")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCombustivel(VeiCombustivelModulo pFiltro)
        {
            try
            {
                return Ok(new VeiCombustivelModulo().SelRegistroVeiCombustivel(pFiltro, 1));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// A new PecSegmentoNCMModulo builds the NCM segment selection grid from the request.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroSegmentoNCM")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSegmentoNCM(SelRegistroSegmentoNCMRequest pFiltro)
        {
            try
            {
                return Ok(new PecSegmentoNCMModulo().SelRegistroSegmentoNCM(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Exposed as SelRegistroFormulaCusteio, while the module method and the action name add
        /// Ativos. The filter is passed unchanged to a new VeiFormulaCusteioModulo.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroFormulaCusteio")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFormulaCusteioAtivos(SelRegistroFormulaCusteioRequest pFiltro)
        {
            try
            {
                return Ok(new VeiFormulaCusteioModulo().SelRegistroFormulaCusteioAtivos(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// A new VeiTipoComercializacaoModulo builds the commercialization-type grid from the
        /// request.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroTipoComercializacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoComercializacao(SelRegistroTipoComercializacaoRequest pFiltro)
        {
            try
            {
                return Ok(new VeiTipoComercializacaoModulo().SelRegistroTipoComercializacao(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Vehicle module used only by RetornaTipoVeiculo.
        /// </summary>
        private readonly VeiVeiculoModulo veiVeiculoModulo = new VeiVeiculoModulo();

        /// <summary>
        /// GET with no input. ObterTipoVeiculo is called with a fixed true argument, and the result
        /// is a list of TipoVeiculoSelecaoModel.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaTipoVeiculo")]
        [ProducesResponseType(200, Type = typeof(List<TipoVeiculoSelecaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoVeiculoSelecaoModel>> RetornaTipoVeiculo()
        {
            try
            {
                return Ok(this.veiVeiculoModulo.ObterTipoVeiculo(true));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }
        /// <summary>
        /// GET with no input that returns the module's fixed list of paint types.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaListaTipoPintura")]
        [ProducesResponseType(200, Type = typeof(List<ListaFixaTipoPintura>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaFixaTipoPintura>> RetornaListaTipoPintura()
        {
            try
            {
                return Ok(this.modulo.ListaFixaTipoPintura());
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Uses a new PecClassFiscalModulo, separate from the instance handed to
        /// ConsultaPrincipalEntradaVeiculos, to build the NCM selection grid.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroNCM")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroNCM(SelRegistroNCMRequest pFiltro)
        {
            try
            {
                return Ok(new PecClassFiscalModulo().SelRegistroNCM(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }
        /// <summary>
        /// The route adds a Manutencao segment before SelRegistroPacote. VeiPacoteModulo is called
        /// statically, so no instance is created. Unlike most actions here, the 500 response is
        /// declared as a plain string.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("Manutencao/SelRegistroPacote")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult<SelRegistro> SelRegistroPacote(FiltroSelRegVeiPacote pFiltro)
        {
            try
            {
                return Ok(VeiPacoteModulo.SelRegistroVeiPacote(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// A new VeiOpcionalModeloModulo builds the model-options grid, with a fixed true second
        /// argument.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroOpcionaisModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOpcionaisModelo(SelRegistroOpcionaisModelo model)
        {
            try
            {
                return Ok(new VeiOpcionalModeloModulo().SelRegistroOpcionaisModelo(model, true));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// POST whose only parameter is a simple string. [ApiController] binds it from the query
        /// string, not from the body, so a caller must send selecionados in the URL. It is passed,
        /// with true, to a new OfiNecessidadeEspecialModulo.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroNecessidadeEspecial")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroNecessidadeEspecial(string selecionados)
        {
            try
            {
                return Ok(new OfiNecessidadeEspecialModulo().SelRegistroNecessidadeEspecial(selecionados, true));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// A new GerCodigoTributacaoModulo builds the taxation-code grid, with a fixed false second
        /// argument.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroGerCodigoTributacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGerCodigoTributacao(SelRegistroGerCodigoTributacaoModel pFiltro)
        {
            try
            {
                return Ok(new GerCodigoTributacaoModulo().SelRegistroGerCodigoTributacao(pFiltro, false));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// GET with no input that returns the module's fixed list of traction types.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaListaTipoTracao")]
        [ProducesResponseType(200, Type = typeof(List<ListaFixaTipoTracao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaFixaTipoTracao>> RetornaListaTipoTracao()
        {
            try
            {
                return Ok(this.modulo.ListaFixaTipoTracao());
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// A new VeiLocalizacaoModulo builds the location selection grid from the request.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroLocalizacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroLocalizacao(SelRegistroLocalizacaoRequest pFiltro)
        {
            try
            {
                return Ok(new VeiLocalizacaoModulo().SelRegistroLocalizacao(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// A new VeiFipeModulo answers SelRegistroCodigoFipe for the posted
        /// VeiFipeSelRegistroModel.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroFipe")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFipe(VeiFipeSelRegistroModel pFiltro)
        {
            try
            {
                return Ok(new VeiFipeModulo().SelRegistroCodigoFipe(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// General state module, used only by SelRegistroUfEmbarque.
        /// </summary>
        private readonly GerEstadoModulo gerEstadoModulo = new GerEstadoModulo();

        /// <summary>
        /// POST without a body. The state grid is built with an empty first argument and true, then
        /// execute() is called on it here in the controller before the object is returned. The
        /// declared type is ActionResult&lt;ComboGerEstado&gt;, but Ok returns the SelRegistro
        /// itself. Errors take the Conexao path and answer 400.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroUfEmbarque")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ComboGerEstado> SelRegistroUfEmbarque()
        {
            try
            {
                SelRegistro selRegistro = this.gerEstadoModulo.SelRegistroGerEstado("", true);
                selRegistro.execute();
                return Ok(selRegistro);
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// The company comes from the route, as in ObterDescricaoPadrao/1. A new
        /// VeiDescricaoPadraoModulo lists the standard descriptions for it.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterDescricaoPadrao/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiDescricaoPadraoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiDescricaoPadraoModel>> ObterDescricaoPadrao(int empresa)
        {
            try
            {
                return Ok(new VeiDescricaoPadraoModulo().ObterListaVeiDescricaoPadrao(empresa));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// A new VeiDespesaModulo builds the expenses and revenues grid from
        /// SelRegistroVeiReceitasDespesas.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroDespesasReceitas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDespesasReceitas(SelRegistroVeiReceitasDespesas pFiltro)
        {
            try
            {
                return Ok(new VeiDespesaModulo().SelRegistroDespesasReceitas(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Same pattern as SelRegistroCombustivel: the body is bound to a VeiCorModulo object, and
        /// a new VeiCorModulo receives it and builds the grid of available colors.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionaCor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaCor(VeiCorModulo pFiltro)
        {
            try
            {
                return Ok(new VeiCorModulo().SelRegistroVeiCorDisponiveis(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// First of the Iwc lookups: a GET with no input that lists brands.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaIwcMarca")]
        [ProducesResponseType(200, Type = typeof(List<IwcMarcaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IwcMarcaModel>> ObterListaIwcMarca()
        {
            try
            {
                return Ok(new IwcMarcaModulo().ObterListaIwcMarca());
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }
        /// <summary>
        /// The brand string comes from the route segment, as in ObterRegistroIwcModelo/abc. It is
        /// passed to a new IwcModeloModulo, which returns simplified models.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterRegistroIwcModelo/{marca}")]
        [ProducesResponseType(200, Type = typeof(List<IwcModeloSimplificadoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IwcModeloSimplificadoModel>> ObterRegistroIwcModelo(string marca)
        {
            try
            {
                return Ok(new IwcModeloModulo().ObterRegistroIwcModelo(marca));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// GET with no input that lists Iwc fuels.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaIwcCombustivel")]
        [ProducesResponseType(200, Type = typeof(List<IwcCombustivelModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IwcCombustivelModel>> ObterListaIwcCombustivel()
        {
            try
            {
                return Ok(new IwcCombustivelModulo().ObterListaIwcCombustivel());
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// GET with no input that lists Iwc colors for used vehicles.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaIwcCorUsado")]
        [ProducesResponseType(200, Type = typeof(List<IwcCorUsadoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IwcCorUsadoModel>> ObterListaIwcCorUsado()
        {
            try
            {
                return Ok(new IwcCorUsadoModulo().ObterListaIwcCorUsado());
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// The modelo string comes from the route. It is passed to ObterListaIwcVersao, although
        /// the action is named ObterRegistroIwcVersao.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterRegistroIwcVersao/{modelo}")]
        [ProducesResponseType(200, Type = typeof(List<IwcVersaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IwcVersaoModel>> ObterRegistroIwcVersao(string modelo)
        {
            try
            {
                return Ok(new IwcVersaoModulo().ObterListaIwcVersao(modelo));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// GET with no input that lists Iwc gearbox types for used vehicles.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaIwcCambioUsado")]
        [ProducesResponseType(200, Type = typeof(List<IwcCambioUsadoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<IwcCambioUsadoModel>> ObterListaIwcCambioUsado()
        {
            try
            {
                return Ok(new IwcCambioUsadoModulo().ObterListaIwcCambioUsado());
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Returns the module's used-vehicle parameters for the posted ParametrosUsadosRequest.
        /// </summary>
        [HttpPost("RetornaParametrosParaUsados")]
        [ProducesResponseType(200, Type = typeof(ParametrosUsadosResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ParametrosUsadosResult> RetornaParametrosParaUsados(ParametrosUsadosRequest request)
        {
            try
            {
                return Ok(this.modulo.RetornaParametrosParaUsados(request));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// GET with a nullable int taken from the query string. When the parameter is absent, null
        /// reaches ComboBoxModalidadeClick, and the module decides what that means.
        /// </summary>
        [HttpGet("ComboBoxModalidadeClick")]
        [ProducesResponseType(200, Type = typeof(ComboBoxModalidadeClickResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ComboBoxModalidadeClickResult> ComboBoxModalidadeClick(int? modalidade)
        {
            try
            {
                return Ok(this.modulo.ComboBoxModalidadeClick(modalidade));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Each of the tab-visibility actions from here on pairs its own request and result types
        /// and leaves the decision to modulo. This one covers the import tab.
        /// </summary>
        [HttpPost("ManipularVisibilidadeAbaImportacao")]
        [ProducesResponseType(200, Type = typeof(ManipularVisibilidadeAbaImportacaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManipularVisibilidadeAbaImportacaoResult> ManipularVisibilidadeAbaImportacao(ManipularVisibilidadeAbaImportacaoRequest request)
        {
            try
            {
                return Ok(this.modulo.ManipularVisibilidadeAbaImportacao(request));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Visibility of the taxes tab, decided by modulo from the posted request.
        /// </summary>
        [HttpPost("ManipularVisibilidadeAbaImpostos")]
        [ProducesResponseType(200, Type = typeof(ManipularVisibilidadeAbaImpostosResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManipularVisibilidadeAbaImpostosResult> ManipularVisibilidadeAbaImpostos(ManipularVisibilidadeAbaImpostosRequest request)
        {
            try
            {
                return Ok(this.modulo.ManipularVisibilidadeAbaImpostos(request));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Visibility of the invoice tab, decided by modulo.
        /// </summary>
        [HttpPost("ManipularVisibilidadeAbaNotaFiscal")]
        [ProducesResponseType(200, Type = typeof(ManipularVisibilidadeAbaNotaFiscalResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManipularVisibilidadeAbaNotaFiscalResult> ManipularVisibilidadeAbaNotaFiscal(ManipularVisibilidadeAbaNotaFiscalRequest request)
        {
            try
            {
                return Ok(this.modulo.ManipularVisibilidadeAbaNotaFiscal(request));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Visibility of the imported-machines tab, decided by modulo.
        /// </summary>
        [HttpPost("ManipularVisibilidadeAbaMaquinasImportadasMi")]
        [ProducesResponseType(200, Type = typeof(ManipularVisibilidadeAbaMaquinasImportadasMiResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManipularVisibilidadeAbaMaquinasImportadasMiResult> ManipularVisibilidadeAbaMaquinasImportadasMi(ManipularVisibilidadeAbaMaquinasImportadasMiRequest request)
        {
            try
            {
                return Ok(this.modulo.ManipularVisibilidadeAbaMaquinasImportadasMi(request));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Visibility of the SigaWeb tab, decided by modulo.
        /// </summary>
        [HttpPost("ManipularVisibilidadeAbaSigaWeb")]
        [ProducesResponseType(200, Type = typeof(ManipularVisibilidadeAbaSigaWebResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManipularVisibilidadeAbaSigaWebResult> ManipularVisibilidadeAbaSigaWeb(ManipularVisibilidadeAbaSigaWebRequest request)
        {
            try
            {
                return Ok(this.modulo.ManipularVisibilidadeAbaSigaWeb(request));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// A single call returns the display state of two tabs together, through
        /// modulo.ExibirAbaWebMotorsESigaWeb.
        /// </summary>
        [HttpPost("ExibirAbaWebMotorsESigaWeb")]
        [ProducesResponseType(200, Type = typeof(ExibirAbaWebMotorsESigaWebResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ExibirAbaWebMotorsESigaWebResult> ExibirAbaWebMotorsESigaWeb(ExibirAbaWebMotorsESigaWebRequest request)
        {
            try
            {
                return Ok(this.modulo.ExibirAbaWebMotorsESigaWeb(request));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Exposed as RetornaPedidosVeiculos. The empresa value comes from the query string, and a
        /// new VeiPedidoModulo lists the orders offered for receipt. The declared generic type is a
        /// single model, while the 200 attribute declares a list.
        /// </summary>
        [HttpGet("RetornaPedidosVeiculos")]
        [ProducesResponseType(200, Type = typeof(List<PedidoRecebimentoVeiculosModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PedidoRecebimentoVeiculosModel> RetornaPedidoVeiculosParaRecebimento(int empresa)
        {
            try
            {
                return Ok(new VeiPedidoModulo().RetornaPedidoVeiculosParaRecebimento(empresa));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Both empresa and pedido come from the query string. A new VeiPedidoOpcionalModulo
        /// returns the options of that order.
        /// </summary>
        [HttpGet("RetornaOpcionaisPedidoVeiculos")]
        [ProducesResponseType(200, Type = typeof(List<PedidoRecebimentoVeiculosModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PedidoRecebimentoVeiculosModel> RetornaOpcionaisPedidoVeiculos(int empresa, string pedido)
        {
            try
            {
                return Ok(new VeiPedidoOpcionalModulo().RetornaOpcionaisPedido(empresa, pedido));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Backs the vehicle-selection modal: modulo returns the vehicles available for receipt for
        /// the request. The result list reuses ImportaVeiculoParaEstornoNotaResult. Errors take the
        /// Conexao 400 path.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ModalSelecionarVeiculos")]
        [ProducesResponseType(200, Type = typeof(List<ImportaVeiculoParaEstornoNotaResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ImportaVeiculoParaEstornoNotaResult>> RetornaVeiculoParaRecebimento(VeiculosParaRecebimentoRequest request)
        {
            try
            {
                return Ok(this.modulo.RetornaVeiculoParaRecebimento(request));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Exposed as RetornaVeiculoImportadoModal. The vehicles chosen in the modal are imported
        /// through moduloApplication.SelecionarVeiculosParaImportar, and the answer uses the same
        /// ImportaVeiculoParaEstornoNotaResult type as the modal list.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("RetornaVeiculoImportadoModal")]
        [ProducesResponseType(200, Type = typeof(ImportaVeiculoParaEstornoNotaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImportaVeiculoParaEstornoNotaResult> SelecionarVeiculosParaImportar(ImportarVeiculoRequest request)
        {
            try
            {
                return Ok(moduloApplication.SelecionarVeiculosParaImportar(request));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Imports NCM tax rates through moduloApplication. The answer is typed as
        /// ImportaVeiculoParaEstornoNotaResult, like the vehicle import above.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ImportaAliquotaNcm")]
        [ProducesResponseType(200, Type = typeof(ImportaVeiculoParaEstornoNotaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImportaVeiculoParaEstornoNotaResult> ImportaAliquotaNcm(ImportaAliquotaNcmRequest request)
        {
            try
            {
                return Ok(moduloApplication.ImportaAliquotaNcm(request));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Situation module, used only by ObterListaSituacao for the selection modal.
        /// </summary>
        VeiSituacaoModulo situacaoModulo = new VeiSituacaoModulo();

        /// <summary>
        /// The company comes from the route, as in RetornaSituacaoModalDeSelecaoVeiculos/1.
        /// ComboVeiSituacao returns the situation options shown in the vehicle-selection modal.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaSituacaoModalDeSelecaoVeiculos/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<ComboVeiSituacao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboVeiSituacao>> ObterListaSituacao(int Empresa)
        {
            try
            {
                return Ok(this.situacaoModulo.ComboVeiSituacao(Empresa));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Imports an invoice into vehicle receipt through moduloApplication. Errors answer 400
        /// with the Conexao message.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ImportarNotaFiscalRecebimentoVeiculos")]
        [ProducesResponseType(200, Type = typeof(ImportarNotaFiscalRecebimentoVeiculosResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImportarNotaFiscalRecebimentoVeiculosResult> ImportarNotaFiscalRecebimentoVeiculos(ImportarNotaFiscalRecebimentoVeiculosRequest request)
        {
            try
            {
                return Ok(this.moduloApplication.ImportarNotaFiscalRecebimentoVeiculos(request));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Lists the branch companies offered for invoice import, as moduloApplication decides from
        /// the posted model.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("RetornaEmpresasFiliaisImportacaoNotaFiscal")]
        [ProducesResponseType(200, Type = typeof(List<RetornaEmpresasFiliaisImportacaoNotaFiscalResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornaEmpresasFiliaisImportacaoNotaFiscalResult>> RetornaEmpresasFiliaisImportacaoNotaFiscal(RetornaEmpresasFiliaisImportacaoNotaFiscalModel request)
        {
            try
            {
                return Ok(this.moduloApplication.RetornaEmpresasFiliaisImportacaoNotaFiscal(request));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Returns the label texts of the invoice-import modal, built by moduloApplication.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("RetornaLabelImportacaoNotaFiscalRecebimentoVeiculos")]
        [ProducesResponseType(200, Type = typeof(RetornaLabelModalImportacaoNotaFiscalResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaLabelModalImportacaoNotaFiscalResult> RetornaLabelImportacaoNotaFiscalRecebimentoVeiculos(RetornaLabelModalImportacaoNotaFiscalRequest request)
        {
            try
            {
                return Ok(this.moduloApplication.RetornaLabelImportacaoNotaFiscalRecebimentoVeiculos(request));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Exposed as SelRegistroOperacao. A new FatRefCodigoFiscalModulo builds a fixed-list grid
        /// of receipt operations. RetornaCamposSelRegistroOperacao below uses another new instance,
        /// so nothing is carried between the two calls here; whatever the second needs must arrive
        /// in its request.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroOperacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<ResultSelregistroOperacaoRecebimentoVeiculo>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<ResultSelregistroOperacaoRecebimentoVeiculo>> SelregistroOperacaoRecebimentoVeiculo(SelregistroOperacaoRecebimentoVeiculo pFiltro)
        {
            try
            {
                return Ok(new FatRefCodigoFiscalModulo().SelregistroOperacaoRecebimentoVeiculo(pFiltro));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Returns the separated fields for an operation, typed
        /// RetornaRegistrosSeparadosRecebimentoVeiculos, from a new FatRefCodigoFiscalModulo.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("RetornaCamposSelRegistroOperacao")]
        [ProducesResponseType(200, Type = typeof(RetornaRegistrosSeparadosRecebimentoVeiculos))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaRegistrosSeparadosRecebimentoVeiculos> RetornaCamposSelRegistroOperacao(RetornaCamposSelRegistroOperacaoRequest request)
        {
            try
            {
                return Ok(new FatRefCodigoFiscalModulo().RetornaCamposSelRegistroOperacao(request));
            }
            catch (Exception e)
            {
                var erroUsuario = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erroUsuario.StatusCode ?? (int)HttpStatusCode.InternalServerError, erroUsuario.Value);
            }
        }

        /// <summary>
        /// Reacts to a change of the presence indicator through moduloApplication. Errors are
        /// answered with 400 through Conexao.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("IndicadorPresencaClickRecebimentoVeiculos")]
        [ProducesResponseType(200, Type = typeof(IndicadorPresencaClickRecebimentoVeiculosResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IndicadorPresencaClickRecebimentoVeiculosResult> IndicadorPresencaClickRecebimentoVeiculos(IndicadorPresencaClickRecebimentoVeiculosRequest request)
        {
            try
            {
                return Ok(this.moduloApplication.IndicadorPresencaClickRecebimentoVeiculos(request));

            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Three route segments, as in ClickCheckboxRecVeiTransito/1/2/true. A last segment that
        /// does not parse as bool fails model binding, and [ApiController] returns 400 before
        /// moduloApplication is called.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ClickCheckboxRecVeiTransito/{empresa}/{revenda}/{RecVeiTransito}")]
        [ProducesResponseType(200, Type = typeof(RetornoVeiculoAvaliado))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoVeiculoAvaliado> ClickCheckboxRecVeiTransito(int empresa, int revenda, bool RecVeiTransito)
        {
            try
            {
                return Ok(this.moduloApplication.ClickCheckboxRecVeiTransito(empresa, revenda, RecVeiTransito));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Runs when the supplier field is left: moduloApplication returns the
        /// SaidaCampoFornecedorResult for the posted request.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SaidaCampoFornecedor")]
        [ProducesResponseType(200, Type = typeof(SaidaCampoFornecedorResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SaidaCampoFornecedorResult> SaidaCampoFornecedor(SaidaCampoFornecedorRequest request)
        {
            try
            {
                return Ok(this.moduloApplication.SaidaCampoFornecedor(request));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Runs when the checkbox for a referenced invoice on a cancelled note is left. The request
        /// goes to moduloApplication, and its result is returned unchanged.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SaidaCheckboxNfRefNotaCancel")]
        [ProducesResponseType(200, Type = typeof(SaidaCheckboxNfRefNotaCancelResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SaidaCheckboxNfRefNotaCancelResult> SaidaCheckboxNfRefNotaCancel(SaidaCheckboxNfRefNotaCancelRequest request)
        {
            try
            {
                return Ok(this.moduloApplication.SaidaCheckboxNfRefNotaCancel(request));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Changes the supplier of the invoice through moduloApplication and returns
        /// AlteraFornecedorNotaFiscalResult. Errors answer 400 with the Conexao message.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("AlteraFornecedorNotaFiscal")]
        [ProducesResponseType(200, Type = typeof(AlteraFornecedorNotaFiscalResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AlteraFornecedorNotaFiscalResult> AlteraFornecedorNotaFiscal(AlteraFornecedorNotaFiscalRequest request)
        {
            try
            {
                return Ok(this.moduloApplication.AlteraFornecedorNotaFiscal(request));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }

        /// <summary>
        /// Runs after the supplying-source combo box changes. moduloApplication returns the new
        /// screen state in ComboBoxFonteFornecedoraAlteradaResult.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ComboBoxFonteFornecedoraAlterada")]
        [ProducesResponseType(200, Type = typeof(ComboBoxFonteFornecedoraAlteradaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ComboBoxFonteFornecedoraAlteradaResult> ComboBoxFonteFornecedoraAlterada(ComboBoxFonteFornecedoraAlteradaRequest request)
        {
            try
            {
                return Ok(this.moduloApplication.ComboBoxFonteFornecedoraAlterada(request));
            }
            catch (Exception e)
            {
                var erroUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erroUsuario);
            }
        }
    }
}
