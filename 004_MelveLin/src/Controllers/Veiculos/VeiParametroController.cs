/*
 * Serves the HTTP endpoints under Veiculos/VeiParametro, which read and save the vehicle parameter
 * record for an Empresa and Revenda pair and return the lookup lists and SelRegistro pickers that
 * go with it. Nearly every action passes its route, query or body values unchanged to a module
 * object, held in a field or created inline, and wraps the result in a 200 response. Every action
 * except TestaAuthVMotors catches any exception and hands it to
 * ExceptionManager.RetornaMensagemDeErro, then answers with the status code that result carries,
 * or 500 when it carries none. The only write, AlteraRegistroVeiParametro, saves the record first
 * and then updates the robot through RennotiaCrmVendaPerdidaModulo using data from the same
 * request.
 */
using MelveLin.Application.Fabrica.RENNOTIA;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculos.Modulos;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;

namespace MelveLin.Controllers.Veiculos
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    [Route("Veiculos/VeiParametro")]
    [ApiController]
    public partial class VeiParametroController : MelveLinControllerBase<VeiParametroController>
    {
        #region Variáveis

        /// <summary>
        /// Holds the same path as the Route attribute on the class.
        /// </summary>
        private const string rota = "Veiculos/VeiParametro";
        /// <summary>
        /// Main module for the parameter record. It serves the read, the save, both visibility
        /// checks, the fixed lists with no route parameters, and TestaAuthVMotors. Like every field
        /// below, it is built by its initializer each time a controller instance is constructed, so
        /// all of these modules are created even when the action being served uses only one of
        /// them.
        /// </summary>
        private readonly VeiParametroModulo modulo = new VeiParametroModulo();
        private CacOrigemTrafegoModulo cacOrigemTrafegoModulo = new CacOrigemTrafegoModulo();
        private FatPessoaJuridicaModulo fatPessoaJuridicaModulo = new FatPessoaJuridicaModulo();
        private FatTipoTransacaoModulo tipoTransacaoModulo = new FatTipoTransacaoModulo();
        private CacContatoModulo contatoModulo = new CacContatoModulo();
        /// <summary>
        /// Fully qualified to pick the VeiDespesaModulo in MelveLin.Application.Veiculos. Only
        /// RetornaDespesas reads from it.
        /// </summary>
        private MelveLin.Application.Veiculos.VeiDespesaModulo despesaModulo = new MelveLin.Application.Veiculos.VeiDespesaModulo();
        /// <summary>
        /// A controller object made directly with new, so the framework's controller activation and
        /// dependency injection never set it up.
        /// </summary>
        private MelveLin.Controllers.Configuracao.Cadastro.manutencaoObservacaoPadraoController moduloObservacaoPadrao = new MelveLin.Controllers.Configuracao.Cadastro.manutencaoObservacaoPadraoController();
        /// <summary>
        /// The name speaks of OS categories, but the type is FatComissaoMecanicoModulo.
        /// GetCategoriaOs reads its list through this instance.
        /// </summary>
        private FatComissaoMecanicoModulo categoriaOsModulo = new FatComissaoMecanicoModulo();
        /// <summary>
        /// Shared by RetornaListaFormularioVW and both SelRegistroDocumentos pickers. The pickers
        /// differ only in the enum value they pass.
        /// </summary>
        private GerDocumentoModulo gerDocumentosModulo = new GerDocumentoModulo();
        private VeiListaVerificacaoModulo listaVerificacaoModulo = new VeiListaVerificacaoModulo();
        /// <summary>
        /// One instance backs three actions: the SelRegistroCondicoesPagamentos picker and both
        /// payment condition lists.
        /// </summary>
        private FatCondicoesPagamentoModulo fatCondicoesPagamentoModulo = new FatCondicoesPagamentoModulo();
        /// <summary>
        /// This and veiContasDespesasFIModulo further down are two separate instances of the same
        /// type. This one serves only SelRegistroCondicoesFI.
        /// </summary>
        private VeiContasReceitasDespesaFIModulo contasReceitasFImodulo = new VeiContasReceitasDespesaFIModulo();
        private FinIndiceFinanceiroModulo indiceFinanceiroModulo = new FinIndiceFinanceiroModulo();
        private VeiSituacaoModulo situacaoModulo = new VeiSituacaoModulo();
        private CacQuestionarioModulo cacQuestionarioModulo = new CacQuestionarioModulo();
        /// <summary>
        /// Used only by RetornaCategoriaVeiculo. The two department pickers create their own
        /// PropostaGeralModulo instead.
        /// </summary>
        private PropostaGeralModulo propostaGeralModulo = new PropostaGeralModulo();
        private readonly VeiTipoComercializacaoModulo veiTipoComercializacaoModulo = new VeiTipoComercializacaoModulo();
        /// <summary>
        /// Backs both the tax code list and the SelRegistroCodigoTributacao picker.
        /// </summary>
        private readonly GerCodigoTributacaoModulo gerCodigoTributacaoModulo = new GerCodigoTributacaoModulo();
        private FatViaTransporteModulo fatViaTransporteModulo = new FatViaTransporteModulo();
        private FatFonteModulo fatFonteFornecedorasModulo = new FatFonteModulo();
        private GerDepartamentoModulo gerDepartamentoModulo = new GerDepartamentoModulo();
        /// <summary>
        /// Backs both the fiscal operation code list and the SelRegistroCodfiscalOperacao picker.
        /// </summary>
        private FatCodfiscalOperacaoModulo fatCodFiscalModulo = new FatCodfiscalOperacaoModulo();
        /// <summary>
        /// Used by RetornaListaMotivo. SelRegistroMotivoRennotia calls a static method on the
        /// GerMotivoModulo type and does not go through this instance.
        /// </summary>
        private GerMotivoModulo gerMotivoModulo = new GerMotivoModulo();
        private VeiFormulaCusteioModulo veiFormulaCusteioModulo = new VeiFormulaCusteioModulo();
        private SelPecaPaiModulo selPecaPaiModulo = new SelPecaPaiModulo();
        private VeiTipoRetornoModulo veiTipoRetornoModulo = new VeiTipoRetornoModulo();
        /// <summary>
        /// Second instance of the type already held in contasReceitasFImodulo. Only
        /// RetornaListaContaFI reads through it.
        /// </summary>
        private VeiContasReceitasDespesaFIModulo veiContasDespesasFIModulo = new VeiContasReceitasDespesaFIModulo();
        private FatFinanceiraModulo fatFinanceiraModulo = new FatFinanceiraModulo();
        private readonly OfiHorarioRecepcaoModulo ofiHorarioRecepcaoModulo = new OfiHorarioRecepcaoModulo();
        /// <summary>
        /// This field and the two below each serve two routes. The matching actions make identical
        /// module calls.
        /// </summary>
        private readonly CacTipoContatoModulo cacTipoContatoModulo = new CacTipoContatoModulo();
        private readonly CacSubTipoContatoModulo cacSubTipoContatoModulo = new CacSubTipoContatoModulo();
        private readonly CacFormaContatoModulo cacFormaContatoModulo = new CacFormaContatoModulo();
        #endregion Variáveis

        #region Métodos para get
        /// <summary>
        /// Retorna um registro
        /// </summary>
        /// <returns>Valor no modelo de: <see cref="VeiParametroGeralModel" /></returns>
        /// <response code="200">OK.</response>
        /// <response code="500">Erro na aplicação.</response>
        /// <response code="412">Erro de lógica.</response>
        [HttpGet]
        [Route("ObterVeiParametro/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(VeiParametroGeralModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiParametroGeralModel> ObterVeiParametro(int Empresa, int Revenda)
        {
            // Returns the parameter record that the module finds for the Empresa and Revenda taken
            // from the path. Both values are ints, and the class is marked ApiController, so a
            // path segment that does not parse as an int gets a 400 from the framework before this
            // body runs.
            try
            {
                return Ok(modulo.ObterVeiParametro(Empresa, Revenda));
            }
            catch (Exception ex)
            {

                // RetornaMensagemDeErro maps the exception to a result whose StatusCode can be
                // null. For example, a result carrying 412 is passed through as 412, and a null
                // code becomes 500 on the next line. In both cases result.Value is the body. Every
                // catch below in this controller follows this same mapping.
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// PUT whose body binds to VeiParametroEstruturaUpdateModel. It saves NovosDadosRegistro
        /// under IdentificadorRegistro, then passes Empresa, Revenda, Usuario and
        /// EncerrarPropostaRennotia to the robot update, and answers with the string the save
        /// returned.
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistroVeiParametro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroVeiParametro(VeiParametroEstruturaUpdateModel Registro)
        {
            try
            {
                // The save result is held in resp and sent only after the robot call also returns.
                // The client therefore gets 200 only when neither step threw.
                var resp = modulo.AlteraRegistroVeiParametro(
                    Registro.NovosDadosRegistro,
                    Registro.IdentificadorRegistro
                    );
                // The robot reads EncerrarPropostaRennotia from the new data, so this call has to stay
                // after the save for both to reflect the same request. A null NovosDadosRegistro
                // or IdentificadorRegistro fails in the save call before this point is reached.
                new RennotiaCrmVendaPerdidaModulo().AtualizarRoboVendaPerdida(new RennotiaCrmAtualizaRoboVendaPerdidaModel()
                {
                    Empresa = Registro.IdentificadorRegistro.Empresa,
                    Revenda = Registro.IdentificadorRegistro.Revenda,
                    Usuario = Registro.Usuario,
                    EncerrarPropostaRennotia = Registro.NovosDadosRegistro.EncerrarPropostaRennotia
                });
                return Ok(resp);
            }
            catch (Exception ex)
            {
                // Reached from either step. If the robot update throws, the client receives an
                // error status even though the save call above has already returned.
                var result = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Valida a vizibilidade do campo de desconto incondicional
        /// </summary>
        /// <returns>Valor no modelo de: <see cref="InputVisiveisVeiParametrosModel" /></returns>
        /// <response code="200">OK.</response>
        /// <response code="500">Erro na aplicação.</response>
        /// <response code="412">Erro de lógica.</response>
        [HttpGet]
        [Route("VerificarDescIncondicional/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(InputVisiveisVeiParametrosModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> VerificarDescIncondicional(int Empresa, int Revenda)
        {
            // The XML comment describes field visibility, but the value comes from
            // BuscaDescricaoIncondicional.
            try
            {
                // This is the only action that returns a bare value instead of calling Ok.
                // ActionResult<int> converts the int implicitly, and the framework writes it as
                // the body with status 200.
                return modulo.BuscaDescricaoIncondicional(Empresa, Revenda);
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Valida a vizibilidade dos campos de uma lista de valores
        /// </summary>
        /// <returns>Valor no modelo de: <see cref="InputVisiveisVeiParametrosModel" /></returns>
        /// <response code="200">OK.</response>
        /// <response code="500">Erro na aplicação.</response>
        /// <response code="412">Erro de lógica.</response>
        [HttpGet]
        [Route("VerificarInputsVisiveis/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(InputVisiveisVeiParametrosModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InputVisiveisVeiParametrosModel> VerificarInputsVisiveis(int Empresa, int Revenda)
        {
            try
            {
                // Visibility flags come from the main module for this Empresa and Revenda. The
                // controller does not inspect or change them.
                return Ok(modulo.VerificarInputsVisiveis(Empresa, Revenda));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Busca dados do cliente
        /// </summary>
        /// <returns>Valor no modelo de: <see cref="CGCFormatadoModel" /></returns>
        /// <response code="200">OK.</response>
        /// <response code="500">Erro na aplicação.</response>
        /// <response code="412">Erro de lógica.</response>
        [HttpGet]
        [Route("RetornaCGCFormatado/{cliente}")]
        [ProducesResponseType(200, Type = typeof(CGCFormatadoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CGCFormatadoModel> RetornaCGCFormatado(int cliente)
        {
            try
            {
                // The cliente path value goes to the legal-entity module, which builds the
                // formatted CGC model for that client.
                return Ok(fatPessoaJuridicaModulo.RetornaCGCFormatado(cliente));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Shares the RetornaTipoContato prefix with the next action. Routing picks this one when
        /// one segment follows the prefix and RetornaSubTipoContato when two follow. The string
        /// "DES_TIPO_CONTATO" is passed to GetTiposContatoBase as a fixed second argument, not
        /// taken from the request.
        /// </summary>
        [HttpGet]
        [Route("RetornaTipoContato/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<CacTipoContatoBaseModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacTipoContatoBaseModel>> RetornaTipoContato(int Empresa)
        {
            try
            {
                return Ok(cacTipoContatoModulo.GetTiposContatoBase(Empresa, "DES_TIPO_CONTATO"));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The path starts with RetornaTipoContato, yet the action returns the sub-types of
        /// TipoContato. RetornaListaSubTipoContato further down makes the same module call under
        /// its own path.
        /// </summary>
        [HttpGet]
        [Route("RetornaTipoContato/{Empresa}/{TipoContato}")]
        [ProducesResponseType(200, Type = typeof(List<CacSubTipoContatoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacSubTipoContatoModel>> RetornaSubTipoContato(int Empresa, int TipoContato)
        {
            try
            {
                return Ok(cacSubTipoContatoModulo.GetSubTiposContato(Empresa, TipoContato));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Makes the same call as RetornaListaFormaContato, so both paths return the
        /// ObterListaSimples result for the Empresa.
        /// </summary>
        [HttpGet]
        [Route("RetornaFormaContato/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<CacFormaContatoSimplesModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacFormaContatoSimplesModel>> RetornaFormaContato(int Empresa)
        {
            try
            {
                return Ok(cacFormaContatoModulo.ObterListaSimples(Empresa));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the traffic origin list for the Empresa. Only the path value is passed to the
        /// module, with no other filter.
        /// </summary>
        [HttpGet]
        [Route("RetornaOrigemTrafego/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<OrigemTrafegoResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OrigemTrafegoResponse>> RetornaOrigemTrafego(int Empresa)
        {
            try
            {
                return Ok(cacOrigemTrafegoModulo.RetornaListaOrigemTrafego(Empresa));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the expense list for the Empresa through the fully qualified despesaModulo.
        /// </summary>
        [HttpGet]
        [Route("RetornaDespesas/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiDespesaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiDespesaModel>> RetornaDespesas(int Empresa)
        {
            try
            {
                return Ok(despesaModulo.ObterListaVeiDespesa(Empresa));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// POST because the filter arrives in the body. A new GerObservacaoPadraoModulo is created
        /// on each call instead of being held in a field.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroObservacaoPadrao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroObservacaoPadrao(GerObservacaoPadraoSelRegistro request)
        {
            try
            {
                return Ok(new GerObservacaoPadraoModulo().SelRegistroObservacaoPadrao(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The route lists revenda before empresa, and the values reach GetCategoriaOs in that same
        /// order. For example, RetornaCategoriaOs/2/1 means revenda 2 and empresa 1. Swapping them
        /// in a caller silently queries a different pair instead of failing.
        /// </summary>
        [HttpGet]
        [Route("RetornaCategoriaOs/{revenda}/{empresa}")]
        [ProducesResponseType(200, Type = typeof(FatComissaoMecanicoCategoriaOsModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatComissaoMecanicoCategoriaOsModel>> GetCategoriaOs(int revenda, int empresa)
        {
            try
            {
                return Ok(categoriaOsModulo.GetCategoriaOs(revenda, empresa));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Takes no parameters, so the list is the same for every Empresa and Revenda. It comes
        /// from the document module's ListaFormulariosFixaVW.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaFormularioVW")]
        [ProducesResponseType(200, Type = typeof(List<FormularioVwModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FormularioVwModel>> RetornaListaFormularioVW()
        {
            try
            {
                return Ok(gerDocumentosModulo.ListaFormulariosFixaVW());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the checklist entries for the Empresa and Revenda pair.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaVerificacao/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ListaVerificacaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaVerificacaoModel>> RetornaListaVerificacao(int Empresa, int Revenda)
        {
            try
            {
                return Ok(listaVerificacaoModulo.RetornaListaVerificacao(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The body binds to the module type FatCondicoesPagamentoModulo itself, so the request's
        /// JSON fills that object's settable public members. That object is then passed as the
        /// filter, together with false, to the field instance's SelCondicoesPagamentos.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCondicoesPagamentos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCondicoesPagamentos(MelveLin.Faturamento.Modulo.FatCondicoesPagamentoModulo pFiltro)
        {
            try
            {
                return Ok(fatCondicoesPagamentoModulo.SelCondicoesPagamentos(pFiltro, false));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Uses the same pattern as the payment condition picker. The body binds to a
        /// VeiContasReceitasDespesaFIModulo object, which is passed with false to the
        /// contasReceitasFImodulo instance.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCondicoesFI")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCondicoesFI(Veiculo.Modulo.VeiContasReceitasDespesaFIModulo pFiltro)
        {
            try
            {
                return Ok(contasReceitasFImodulo.SelVeiContasReceitasDespesaFI(pFiltro, false));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the financial index list for the Empresa.
        /// </summary>
        [HttpGet]
        [Route("RetornaIndiceFinanceiro/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<FinIndiceFinanceiroModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FinIndiceFinanceiroModel>> ObterListaFinIndiceFinanceiro(int Empresa)
        {
            try
            {
                return Ok(indiceFinanceiroModulo.ObterListaFinIndiceFinanceiro(Empresa));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the vehicle situation combo entries for the Empresa. The method name
        /// ObterListaSituacao differs from the route, and clients use the route.
        /// </summary>
        [HttpGet]
        [Route("RetornaSituacao/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<ComboVeiSituacao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboVeiSituacao>> ObterListaSituacao(int Empresa)
        {
            try
            {
                return Ok(situacaoModulo.ComboVeiSituacao(Empresa));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the questionnaire list for the Empresa from the CAC questionnaire module.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaCacQuestionario/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<CacQuestionarioLista>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacQuestionarioLista>> RetornaListaCacQuestionario(int Empresa)
        {
            try
            {
                return Ok(cacQuestionarioModulo.RetornaListaCacQuestionario(Empresa));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// A fixed list from the main module that takes no route values.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaValoresVeiculos")]
        [ProducesResponseType(200, Type = typeof(List<ValoresVeiculos>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ValoresVeiculos>> RetornaListaValoresVeiculos()
        {
            try
            {
                return Ok(modulo.RetornaListaValoresVeiculos());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Like the list above, it takes no parameters and comes from the main module.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaDataParaCalculo")]
        [ProducesResponseType(200, Type = typeof(List<DataCalculo>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DataCalculo>> RetornaListaDataParaCalculo()
        {
            try
            {
                return Ok(modulo.RetornaListaDataParaCalculo());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }


        /// <summary>
        /// Vehicle categories come from the proposal module's GetCategoria for the Empresa, not
        /// from the vehicle parameter module.
        /// </summary>
        [HttpGet]
        [Route("RetornaCategoriaVeiculo/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<GetCategoriaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GetCategoriaModel>> RetornaCategoriaVeiculo(int Empresa)
        {
            try
            {
                return Ok(propostaGeralModulo.GetCategoria(Empresa));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the commercialization types for the Empresa.
        /// </summary>
        [HttpGet]
        [Route("RetornaTipoComercializacao/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiTipoComercializacaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiTipoComercializacaoModel>> RetornaTipoComercializacao(int Empresa)
        {
            try
            {
                return Ok(veiTipoComercializacaoModulo.GetTipoComercializacao(Empresa));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The list form of the tax codes. SelRegistroCodigoTributacao offers the same data as a
        /// picker through the same field.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaCodigoTributacao/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<GerCodigoTributacaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerCodigoTributacaoModel>> RetornaListaCodigoTributacao(int Empresa)
        {
            try
            {
                return Ok(gerCodigoTributacaoModulo.ObterListaGerCodigoTributacao(Empresa));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns all payment conditions for the Empresa. RetornaListaCondicaoPagamentoTipoN
        /// further down uses a separate module method on the same instance.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaCondicaoPagamento/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<ObterListaCondicoesPagamentoRS>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObterListaCondicoesPagamentoRS>> RetornaListaCondicaoPagamento(int Empresa)
        {
            try
            {
                return Ok(fatCondicoesPagamentoModulo.ObterListaCondicoesPagamento(Empresa));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The method is named ComboRetornaListaFatTipoTransacao, but the route omits Combo, and
        /// only the route matters to clients. The call takes no filter.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaFatTipoTransacao")]
        [ProducesResponseType(200, Type = typeof(List<ComboFatTipoTransacao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboFatTipoTransacao>> ComboRetornaListaFatTipoTransacao()
        {
            try
            {
                return Ok(tipoTransacaoModulo.ComboRetornaListaFatTipoTransacao());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The route speaks of transport type, but the data comes from GetFatViaTransporte. No
        /// parameters are taken.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaFatTipoTransporte")]
        [ProducesResponseType(200, Type = typeof(List<FatViaTransporteModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatViaTransporteModel>> RetornaListaFatTipoTransporte()
        {
            try
            {
                return Ok(fatViaTransporteModulo.GetFatViaTransporte());
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the supplier sources, unfiltered, from the FatFonte module.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaFatFonteFornecedoras")]
        [ProducesResponseType(200, Type = typeof(List<FatFontesFornecedorasModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatFontesFornecedorasModel>> RetornaListaFatFonteFornecedoras()
        {
            try
            {
                return Ok(fatFonteFornecedorasModulo.GetFatFontesFornecedoras());
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Empresa and Revenda come from the path. The third argument to GetListGerDepartamento is
        /// fixed here and not read from the request.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaDepartamento/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<GerDepartamentoManutencao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerDepartamentoManutencao>> RetornaListaDepartamento(int Empresa, int Revenda)
        {
            try
            {
                return Ok(gerDepartamentoModulo.GetListGerDepartamento(Empresa, Revenda, ""));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the fiscal operation codes for the Empresa and Revenda pair as combo entries.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaFatCodFiscal/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<FatCodfiscalOperacaoCombo>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatCodfiscalOperacaoCombo>> RetornaListaFatCodFiscal(int Empresa, int Revenda)
        {
            try
            {
                return Ok(fatCodFiscalModulo.GetCodfiscalOperacao(Empresa, Revenda));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the reasons for the Empresa and Revenda pair through the gerMotivoModulo
        /// instance.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaMotivo/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ComboGerMotivo>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboGerMotivo>> RetornaListaMotivo(int Empresa, int Revenda)
        {
            try
            {
                return Ok(gerMotivoModulo.RetornaListaGerMotivo(Empresa, Revenda));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the costing formulas for the Empresa as combo entries.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaFormulaCusteio/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<ComboFormulaCusteioModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboFormulaCusteioModel>> RetornaListaFormulaCusteio(int Empresa)
        {
            try
            {
                return Ok(veiFormulaCusteioModulo.RetornaComboFormulaCusteio(Empresa));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpGet]
        [Route("RetornaListaFixaMotivoDesoneracaoICMS")]
        [ProducesResponseType(200, Type = typeof(List<ListaSelectModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaSelectModel>> RetornaListaFixaMotivoDesoneracaoICMS()
        {
            try
            {
                // The only list not fetched from a module. The options come from the generic
                // EnumExtension call on MotivoDesoneracaoEnum, with no request input.
                return Ok(Utils.Enums.EnumExtension.ObterOpcoesSelectDeEnum<MotivoDesoneracaoEnum>());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The body binds to IdentificadorBaseAtendimentoModel and is passed unchanged to
        /// selPecaPaiModulo.SelRegistroTipoTransacao.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoTransacoes")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacoes(IdentificadorBaseAtendimentoModel pFiltro)
        {
            try
            {
                return Ok(selPecaPaiModulo.SelRegistroTipoTransacao(pFiltro));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Same field as RetornaListaCondicaoPagamento, but RetornaListaCondicaoPagamentoTipoN is
        /// called instead of ObterListaCondicoesPagamento.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaCondicaoPagamentoTipoN/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<ObterListaCondicoesPagamentoRS>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObterListaCondicoesPagamentoRS>> RetornaListaCondicaoPagamentoTipoN(int Empresa)
        {
            try
            {
                return Ok(fatCondicoesPagamentoModulo.RetornaListaCondicaoPagamentoTipoN(Empresa));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the return types for the Empresa.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaTipoRetorno/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiTipoRetornoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiTipoRetornoModel>> RetornaListaTipoRetorno(int Empresa)
        {
            try
            {
                return Ok(veiTipoRetornoModulo.GetVeiTipoRetorno(Empresa));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Reads through veiContasDespesasFIModulo, the second instance of the FI accounts module,
        /// not the one used by SelRegistroCondicoesFI.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaContaFI/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiContasReceitasDespesaFI>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiContasReceitasDespesaFI>> RetornaListaContaFI(int Empresa)
        {
            try
            {
                return Ok(veiContasDespesasFIModulo.RetornaListaContaFI(Empresa));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Takes no parameters and comes from the main module, like the other fixed lists.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaCodigoRegionalVW")]
        [ProducesResponseType(200, Type = typeof(List<CodigoRegional>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CodigoRegional>> RetornaListaCodigoRegionalVW()
        {
            try
            {
                return Ok(modulo.RetornaListaCodigoRegionalVW());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the financing company combo without any filter.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaComboFinanceiraVW")]
        [ProducesResponseType(200, Type = typeof(List<ComboFatFinanceiraModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboFatFinanceiraModel>> RetornaListaComboFinanceiraVW()
        {
            try
            {
                return Ok(fatFinanceiraModulo.RetornaListaComboFinanceiraVW());
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the reception hours for the Empresa and Revenda pair from the workshop module.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaHorarioRecepcao/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<OfiHorarioRecepcaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiHorarioRecepcaoModel>> RetornaListaHorarioRecepcao(int Empresa, int Revenda)
        {
            try
            {
                return Ok(ofiHorarioRecepcaoModulo.GetOfiHorarioRecepcao(Empresa, Revenda));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The cast to int passes GerDocumentoModuloSelRegistroTipo.TipoA as the variant.
        /// SelRegistroDocumentosTipoF further down is identical apart from that enum member.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroDocumentosTipoA")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDocumentosTipoA(GerDocumentoSelRegistro pFiltro)
        {
            try
            {
                return Ok(gerDocumentosModulo.SelRegistroDocumentos(pFiltro, (int)GerDocumentoModuloSelRegistroTipo.TipoA));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the full CacTipoContatoModel list from GetTiposContato. RetornaTipoContato,
        /// higher up, returns the base models instead.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaTipoContato/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<CacTipoContatoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacTipoContatoModel>> RetornaListaTipoContato(int Empresa)
        {
            try
            {
                return Ok(cacTipoContatoModulo.GetTiposContato(Empresa));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Makes the same module call as RetornaSubTipoContato, under a different path.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaSubTipoContato/{Empresa}/{TipoContato}")]
        [ProducesResponseType(200, Type = typeof(List<CacSubTipoContatoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacSubTipoContatoModel>> RetornaListaSubTipoContato(int Empresa, int TipoContato)
        {
            try
            {
                return Ok(cacSubTipoContatoModulo.GetSubTiposContato(Empresa, TipoContato));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Makes the same module call as RetornaFormaContato, under a different path.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaFormaContato/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<CacFormaContatoSimplesModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacFormaContatoSimplesModel>> RetornaListaFormaContato(int Empresa)
        {
            try
            {
                return Ok(cacFormaContatoModulo.ObterListaSimples(Empresa));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The body binds to SelRegistroGerCodigoTributacaoModel, which is passed with false to the
        /// same instance that serves the tax code list.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCodigoTributacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCodigoTributacao(SelRegistroGerCodigoTributacaoModel pFiltro)
        {
            try
            {
                return Ok(gerCodigoTributacaoModulo.SelRegistroGerCodigoTributacao(pFiltro, false));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// POST with no body. Empresa and Revenda are not in the route template, so under
        /// ApiController these simple types bind from the query string, for example
        /// SelRegistroCodfiscalOperacao?Empresa=1&amp;Revenda=2.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCodfiscalOperacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCodfiscalOperacao(int Empresa, int Revenda)
        {
            try
            {
                return Ok(fatCodFiscalModulo.SelRegistroCodfiscalOperacao(Empresa, Revenda, false));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Same as SelRegistroDocumentosTipoA except that TipoF is passed as the variant.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroDocumentosTipoF")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDocumentosTipoF(GerDocumentoSelRegistro pFiltro)
        {
            try
            {
                return Ok(gerDocumentosModulo.SelRegistroDocumentos(pFiltro, (int)GerDocumentoModuloSelRegistroTipo.TipoF));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The route template is given inside the HttpPost attribute rather than a separate Route
        /// attribute. The call goes to the static SelRegistroMotivoRennotia on GerMotivoModulo, not
        /// to the gerMotivoModulo field.
        /// </summary>
        [HttpPost("SelRegistroMotivoRennotia")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMotivoRennotia(GerMotivoSelRegistro pFiltro)
        {
            try
            {
                return Ok(MelveLin.Geral.Modulo.GerMotivoModulo.SelRegistroMotivoRennotia(pFiltro));
            }
            catch (Exception ex)
            {

                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Empresa and revenda come from the path and the filter from the body. The body is
        /// identical to SelRegistroDepartamentoVeiUsado, so both routes make the same module call
        /// with false.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroDepartamentoVeiNovo/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamentoVeiNovo(SelRegistroPropostaGeral pFiltro, int empresa, int revenda)
        {
            try
            {
                // This local modulo hides the class field of the same name for the rest of the try
                // block, so the call below uses PropostaGeralModulo, not VeiParametroModulo.
                PropostaGeralModulo modulo = new PropostaGeralModulo();
                return Ok(modulo.SelRegistroDepartamento(pFiltro, empresa, revenda, false));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
        /// <summary>
        /// Same call as SelRegistroDepartamentoVeiNovo. Only the route name differs, and a local
        /// PropostaGeralModulo again hides the field.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroDepartamentoVeiUsado/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamentoVeiUsado(SelRegistroPropostaGeral pFiltro, int empresa, int revenda)
        {
            try
            {
                PropostaGeralModulo modulo = new PropostaGeralModulo();
                return Ok(modulo.SelRegistroDepartamento(pFiltro, empresa, revenda, false));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The custom HttpPostBeltaro attribute receives the route name and 412 as an int. Unlike
        /// every other action here, there is no try/catch, so an exception from TestarAuthVMotors
        /// is not mapped by ExceptionManager but leaves the action.
        /// </summary>
        [HttpPostBeltaro("TestaAuthVMotors", (int)HttpStatusCode.PreconditionFailed)]
        public ActionResult<string> TestaAuthVMotors(TestarAuthVMotorsRequest request)
        {
            return Ok(modulo.TestarAuthVMotors(request));
        }

        #endregion Métodos para get
    }
}
