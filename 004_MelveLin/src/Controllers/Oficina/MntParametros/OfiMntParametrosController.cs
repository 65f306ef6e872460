/*
 * ASP.NET Core API controller that serves a workshop-parameters maintenance screen. It offers
 * lookup searches that return SelRegistro results, read and write actions for standard services,
 * agenda dates and mobile check-in and mechanic checklists, and an action that applies the full
 * parameter set. Every action copies its route, query or body values into one call on a module
 * object, from a field, a local or a static method, and wraps the result in Ok. The first four
 * actions turn exceptions into status codes themselves through ExceptionManager. The rest use the
 * Beltaro attributes instead.
 */
using MelveLin.CRM.Compartilhado;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.Mobile;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Compartilhado;
using MelveLin.Financeiro.Modulo;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Interfaces;
using MelveLin.Modulos.Faturamento;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado;
using MelveLin.Pecas.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.Mobile.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;


namespace MelveLin.Controllers.Oficina.MntParametros
{
    /// <summary>
    /// Because of [ApiController], a complex parameter with no source attribute, such as
    /// FatCondicaoPagamento or BuscaSelRegistro below, is read from the JSON body. A simple
    /// parameter that is not in the route template, such as empresa in
    /// ObterListaMobChecklistCategoria, is read from the query string. Invalid models get an
    /// automatic 400 response before the action runs.
    /// </summary>
    [Route("Oficina/MntParametros")]
    [ApiController]
    public class OfiMntParametrosController : MelveLinControllerBase<OfiMntParametrosController>
    {
        /// <summary>
        /// These 26 modules are built by field initializers, so each controller instance holds its
        /// own set. ASP.NET Core creates a new controller per request by default, so a request
        /// builds all of them even though each action uses at most one.
        /// </summary>
        private readonly GerDocumentoModulo gerDocumentoModulo = new();
        private readonly CacTipoContatoModulo cacTipoContatoModulo = new();
        private readonly CacSubTipoContatoModulo cacSubTipoContatoModulo = new();
        private readonly FatModeloNfUsofiscalModulo fatModeloNfUsofiscalModulo = new();
        /// <summary>
        /// This module's constructor takes an argument, passed here as null. Only ObterSelRegistro
        /// below uses this instance.
        /// </summary>
        private readonly FatViaTransporteModulo fatViaTransporteModulo = new(null);
        private readonly FatTipoTransacaoModulo fatTipoTransacaoModulo = new();
        private readonly FatCodfiscalOperacaoModulo fatCodfiscalOperacaoModulo = new();
        private readonly GerCodigoTributacaoModulo gerCodigoTributacaoModulo = new();
        private readonly GerUsuarioModulo gerUsuarioModulo = new();
        private readonly MobChecklistCategoriaModulo mobChecklistCategoriaModulo = new();
        private readonly MobItemChecklistModulo mobItemChecklistModulo = new();
        private readonly MobChecklistMecPassoModulo mobChecklistMecPassoModulo = new();
        private readonly MobChecklistMecItemModulo mobChecklistMecItemModulo = new();
        private readonly VeiListaVerificacaoModulo veiListaVerificacaoModulo = new();
        private readonly GerDepartamentoModulo gerDepartamentoModulo = new();
        private readonly OfiCategoriaOSModulo ofiCategoriaOSModulo = new();
        private readonly OfiPoliticaPrecoModulo ofiPoliticaPrecoModulo = new();
        private readonly OfiDataAgendaModulo ofiDataAgendaModulo = new();
        private readonly OfiMaoDeObraModulo ofiMaodeObraModulo = new();
        private readonly OfiTipoServicoModulo ofiTipoServicoModulo = new();
        private readonly OfiServicoOsPadraoModulo ofiServicoOsPadraoModulo = new();
        private readonly OfiModeloServicoModulo ofiModeloServicoModulo = new();
        private readonly OfiServicoModulo ofiServicoModulo = new();
        private readonly OfiMecanicoModulo ofiMecanicoModulo = new();
        private readonly OfiSecaoModulo ofiSecaoModulo = new();
        private readonly OfiParametroModulo ofiParametroModulo = new();

        /// <summary>
        /// No services are injected. Every collaborator comes from the field initializers, from
        /// locals or from static module methods.
        /// </summary>
        public OfiMntParametrosController(){}

        /// <summary>
        /// The call to ImprimeNFEntradaVeiculo/1/2/345 on this controller's route returns the
        /// module's bool and logs the display URL, "Empresa: 1 / Revenda: 2 / Cliente: 345" and
        /// "True" or "False".
        /// </summary>
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(bool))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError,type: typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("ImprimeNFEntradaVeiculo/{Empresa}/{Revenda}/{Cliente}")]
        public ActionResult<bool> ImprimeNFEntradaVeiculo(int Empresa, int Revenda, int Cliente)
        {
            try
            {
                // The three route values go to ImprimeNFVeiculoOS unchanged, and the fourth
                // argument is fixed to true for this endpoint.
                bool retorno = ofiParametroModulo.ImprimeNFVeiculoOS(Empresa, Revenda, Cliente, true);
                // Logging runs inside the try. If GravaLogRequest throws after a successful module
                // call, control still goes to the catch, and the client gets an error response
                // instead of the bool.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Cliente: {Cliente}", retorno.ToString(), "", "log", false);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns the exception into a result with a nullable status
                // code and a body. When it sets no status code, 500 is used.
                var retornoexception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The failure log uses the same URL and parameter summary as the success log, with
                // ex.Message where the result would be, so both outcomes give log lines of the
                // same shape.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Cliente: {Cliente}", ex.Message ,"", "log", false);
                return StatusCode(retornoexception.StatusCode ?? 500, retornoexception.Value);

            }
        }

        /// <summary>
        /// Returns the data that fills the parameters screen for one empresa and revenda, with the
        /// same exception-to-status mapping as the actions around it.
        /// </summary>
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(InicializaTelaParametrosOficinaResult))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("InicializaParametrosOficina/{empresa}/{revenda}")]
        public ActionResult<InicializaTelaParametrosOficinaResult> InicializaParametrosOficina(int empresa, int revenda)
        {
            try
            {
                // A new MobLicencaModulo is built for each call and handed to the parameter
                // module, instead of coming from a field.
                return Ok(ofiParametroModulo.InicializaParametrosOficina(empresa, revenda, new MobLicencaModulo()));
            }
            catch (Exception ex)
            {
                var retornoexception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoexception.StatusCode ?? 500, retornoexception.Value);
            }
        }

        /// <summary>
        /// These two older endpoints catch exceptions themselves and map them to status codes. The
        /// newer actions further down leave error handling to the HttpPostBeltaro and
        /// HttpGetBeltaro attributes, which also declare 412, 500 and 503 as possible responses.
        /// </summary>
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(SelRegistro))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("SelregistroPoliticaPreco")]
        public ActionResult<SelRegistro> SelregistroPoliticaPreco(OfiPoliticaPrecoSelRegistro filtro)
        {
            try
            {
                // This endpoint builds its own OfiPoliticaPrecoModulo and passes 1 and true. The
                // AbaAtendimento/SelRegistroOfiPoliticaPreco action further down uses the field
                // instance with 0 and false, so the two endpoints can return different searches
                // over the same data.
                OfiPoliticaPrecoModulo modulo = new OfiPoliticaPrecoModulo();
                return Ok(modulo.SelRegistroOfiPoliticaPreco(filtro, 1, true));
            }
            catch (Exception ex)
            {
                var retornoexception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoexception.StatusCode ?? 500, retornoexception.Value);
            }
        }

        /// <summary>
        /// Clients call the route text "SelregistroTransacaoPadrao". The method name plays no part
        /// in routing.
        /// </summary>
        [ProducesResponseType(statusCode: StatusCodes.Status200OK, type: typeof(SelRegistro))]
        [ProducesResponseType(statusCode: StatusCodes.Status500InternalServerError, type: typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("SelregistroTransacaoPadrao")]
        public ActionResult<SelRegistro> SelregistroTransacaoPadraoOsInterna(BuscaSelRegistro filtro)
        {
            try
            {
                FatTipoTransacaoModulo modulo = new FatTipoTransacaoModulo();
                // A local FatTipoTransacaoModulo is used with fixed arguments 25 and false. This
                // search is separate from the historical search on the Franquia tab, which uses
                // the field instance.
                return Ok(modulo.SelRegistroTipoTransacao(filtro, 25, false));
            }
            catch (Exception ex)
            {
                var retornoexception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoexception.StatusCode ?? 500, retornoexception.Value);
            }
        }


        /// <summary>
        /// This is a POST with only the route value empresa and no body. The module receives false
        /// first and empresa second.
        /// </summary>
        [HttpPostBeltaro("AbaOs/GeraNfVeiculos/SelRegistroGerCodigoTributacao/{empresa}", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroGerCodigoTributacao(int empresa)
        {
            return Ok(gerCodigoTributacaoModulo.SelRegistroGerCodigoTributacao(false, empresa));
        }

        /// <summary>
        /// Here the module takes empresa and revenda first and the fixed false last, the reverse of
        /// the argument order in the tax-code lookup above.
        /// </summary>
        [HttpPostBeltaro("AbaOs/GeraNfVeiculos/SelRegistroCodfiscalOperacao/{empresa}/{revenda}", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroCodfiscalOperacao(int empresa, int revenda)
        {
            return Ok(fatCodfiscalOperacaoModulo.SelRegistroCodfiscalOperacao(empresa, revenda, false));
        }

        /// <summary>
        /// Lists the standard services for one empresa and revenda. The third argument is passed as
        /// null, as in the other ServicoPadrao calls that go straight to ofiServicoOsPadraoModulo.
        /// </summary>
        [HttpGetBeltaro("AbaOs/ServicoPadrao/RetornaServicoPadrao/{empresa}/{revenda}", new int[] { 412, 500, 503 })]
        public ActionResult<List<DadosServicoPadrao>> RetornaServicoPadrao(int empresa, int revenda)
        {
            return Ok(ofiServicoOsPadraoModulo.RetornaServicoPadrao(empresa, revenda, null));
        }

        /// <summary>
        /// Inserting and updating standard services go through ofiParametroModulo, while listing
        /// and deleting call ofiServicoOsPadraoModulo directly. A change to how services are saved
        /// must be made in both places.
        /// </summary>
        [HttpPostBeltaro("AbaOs/ServicoPadrao/IncluirServicoPadrao", new int[] { 412, 500, 503 })]
        public ActionResult<string> IncluirServicoPadrao([FromBody] IncluirServicosPadraoRequest request)
        {
            return Ok(ofiParametroModulo.IncluirServicoPadrao(request));
        }

        [HttpPostBeltaro("AbaOs/ServicoPadrao/AlterarServicoPadrao", new int[] { 412, 500, 503 })]
        public ActionResult<string> AlterarServicoPadrao([FromBody] AlteraOfiServicoOsPadrao request)
        {
            // The body is an AlteraOfiServicoOsPadrao model, a different type from the
            // IncluirServicosPadraoRequest used for inserts.
            return Ok(ofiParametroModulo.AlterarServicoPadrao(request));
        }

        [HttpPostBeltaro("AbaOs/ServicoPadrao/DeletaServicoPadrao", new int[] { 412, 500, 503 })]
        public ActionResult<string> DeletaServicoPadrao([FromBody] ObtemDadosOfiServicoOsPadrao request)
        {
            // Deletion is a POST whose body carries the key fields in an
            // ObtemDadosOfiServicoOsPadrao model, not route values.
            return Ok(ofiServicoOsPadraoModulo.DeletaServicoPadrao(request, null));
        }

        [HttpPostBeltaro("AbaOs/ServicoPadrao/SelRegistroModelos", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroModelos([FromBody] SelRegistroEmpresaRequest pFiltro)
        {
            // Model search for the standard-service tab, filtered by the SelRegistroEmpresaRequest
            // in the body.
            return Ok(ofiModeloServicoModulo.SelRegistroModelos(pFiltro));
        }


        [HttpPostBeltaro("AbaOs/ServicoPadrao/SelRegistroMaoDeObra", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroMaoDeObra([FromBody] SelRegistroMaoDeObraRequest pFiltro)
        {
            // This SelRegistroMaoDeObra path uses ofiServicoModulo. The SeguroPatio path of the
            // same name further down uses ofiMaodeObraModulo with a different filter type.
            return Ok(ofiServicoModulo.SelRegistroMaoDeObra(pFiltro));
        }

        [HttpPostBeltaro("AbaOs/ServicoPadrao/SelRegistroMecanico", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelOfiNomeMecanico([FromBody] OfiMecanicoModulo pFiltro)
        {
            // The body binds to OfiMecanicoModulo itself, and the instance is passed as the filter
            // together with the fixed literals "Mecanico", false and "MECANICO".
            return Ok(ofiMecanicoModulo.SelOfiNomeMecanico(pFiltro, "Mecanico", false, "MECANICO"));
        }


        [HttpPostBeltaro("AbaOs/ServicoPadrao/SelRegistroOfiTipoServico/{usaTipoServicoOs}", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroOfiTipoServico([FromBody] SelRegistroTipoServicoTerceiro pFiltro, bool usaTipoServicoOs)
        {
            // usaTipoServicoOs comes from the route, so a POST to SelRegistroOfiTipoServico/true
            // passes true, while the filter comes from the body.
            return Ok(ofiTipoServicoModulo.SelRegistroOfiTipoServico(pFiltro, usaTipoServicoOs));
        }

        [HttpPostBeltaro("AbaOs/SeguroPatio/SelRegistroMaoDeObra", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroBuscaMaoDeObra([FromBody] OfiMaoDeObraBuscaSelRegistro pFiltro)
        {
            // Passes true as the second argument to the labour search used by the SeguroPatio tab.
            return Ok(ofiMaodeObraModulo.SelRegistroBuscaMaoDeObra(pFiltro, true));
        }

        [HttpPostBeltaro("AbaOs/DepartamentoDebitoInterno/SelRegistroDepartamento", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroDepartamento([FromBody] SelFiltroGerDepartamentoModel pFiltro)
        {
            // The debit-department search passes flags true, true, false. The
            // accessory-installation search further down calls the same method with false, false,
            // true.
            return Ok(gerDepartamentoModulo.SelRegistroDepartamento(pFiltro, true, true, false));
        }

        /// <summary>
        /// No status list is given, unlike most actions here. selecionado is a simple string not in
        /// the route, so it comes from the query string, and the result is a fixed-list
        /// SelRegistroListaFixa rather than a SelRegistro.
        /// </summary>
        [HttpPostBeltaro("AbaModelos/SelRegistroFormularios")]
        public ActionResult<SelRegistroListaFixa<SelRegistroListaFixaModel>> SelRegistroFormulariosManutencaoOficina(string selecionado)
        {
            return Ok(gerDocumentoModulo.SelRegistroFormulariosManutencaoOficina(selecionado));
        }

        [HttpPostBeltaro("AbaOs/AgregaDesagrega/SelRegistroFatCondicaoPagamento/{indice}", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroFatCondicaoPagamento(FatCondicaoPagamento pFiltro, int indice)
        {
            // A static method on the FatCondicaoPagamento model type is called with the body
            // instance as filter and the route indice.
            return Ok(FatCondicaoPagamento.SelRegistroFatCondicaoPagamento(pFiltro, indice));
        }

        [HttpPostBeltaro("AbaOs/AgregaDesagrega/SelRegistroViaTransporte", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> ObterSelRegistro(FatViaTransporteSelRegistro pFiltro)
        {
            // The via-transport search is always called with 0 as its second argument, on the
            // instance built with a null constructor argument.
            return Ok(fatViaTransporteModulo.ObterSelRegistro(pFiltro, 0));
        }

        [HttpPostBeltaro("AbaOs/AgregaDesagrega/SelregistroModeloNfUsoFiscal", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelregistroModeloNfUsoFiscal(SelregistroModeloNfFiscal pFiltro)
        {
            // The fiscal-use invoice-model search is always called with true as its second
            // argument.
            return Ok(fatModeloNfUsofiscalModulo.SelregistroModeloNfUsoFiscal(pFiltro, true));
        }

        [HttpPostBeltaro("AbaGeral/Configuracoes/SelRegistroOfiServicos", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroOfiServicos([FromBody] SelRegistroRevendaRequest pFiltro)
        {
            // Despite the route name, this search goes to ofiTipoServicoModulo, filtered by the
            // revenda in the body.
            return Ok(ofiTipoServicoModulo.SelRegistroOfiServicos(pFiltro));
        }

        [HttpPostBeltaro("AbaGeral/Configuracoes/SelRegistroEntregaRecebimentoVeiculo", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroEntregaRecebimentoVeiculo([FromBody] SelRegistroRevendaRequest pFiltro)
        {
            // Vehicle delivery and receipt checklists come from veiListaVerificacaoModulo,
            // filtered by the revenda in the body.
            return Ok(veiListaVerificacaoModulo.SelRegistroEntregaRecebimentoVeiculo(pFiltro));
        }

        [HttpPostBeltaro("AbaGeral/Configuracoes/SelRegistroUsuario/{usaAtivo}")]
        public ActionResult<SelRegistro> SelRegistroUsuario(bool usaAtivo)
        {
            // usaAtivo from the route is the only input, and no body is read.
            return Ok(gerUsuarioModulo.SelRegistroUsuario(usaAtivo));
        }

        [HttpPostBeltaro("AbaGeral/Franquia/SelRegistroTipoTransacao/{indice}/{multiplaEscolha}")]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoHistoricoFaa(BuscaSelRegistro filtro, int indice, bool multiplaEscolha)
        {
            // indice and multiplaEscolha come from the route and are passed unchanged, with the
            // body filter, to the historical transaction-type search.
            return Ok(fatTipoTransacaoModulo.SelRegistroTipoTransacaoHistoricoFaa(filtro, indice, multiplaEscolha));
        }

        [HttpPostBeltaro("AbaGeral/Franquia/SelRegistroSecao")]
        public ActionResult<SelRegistro> SelRegistroSecao([FromBody] OfiSecaoSelRegistro request)
        {
            // Section search, with the OfiSecaoSelRegistro body passed straight through.
            return Ok(ofiSecaoModulo.SelRegistroSecao(request));
        }



        [HttpPostBeltaro("AbaContato/SelRegistroFormaContato")]
        public ActionResult<SelRegistro> SelRegistroFormaContato(CacFormaContatoModulo pFiltro)
        {
            // Like the mechanic search, the body binds to the module type itself, and the static
            // SelRegistroFormaContato receives it with true and true.
            return Ok(CacFormaContatoModulo.SelRegistroFormaContato(pFiltro, true, true));
        }

        [HttpPostBeltaro("AbaContato/SelRegistroTipoContato")]
        public ActionResult<SelRegistro> SelRegistroTipoContato(SelRegistroTipoRequest pFiltro)
        {
            // Contact-type search with fixed arguments 1 and false.
            return Ok(cacTipoContatoModulo.SelRegistroTipoContato(pFiltro, 1, false));
        }

        [HttpPostBeltaro("AbaContato/SelRegistroSubTipoContato")]
        public ActionResult<SelRegistro> SelRegistroSubTipoContato(CacSubTipoContaSelRegistro pFiltro)
        {
            // Contact-subtype search with fixed arguments false and true.
            return Ok(cacSubTipoContatoModulo.SelRegistroSubTipoContato(pFiltro, false, true));
        }

        [HttpPostBeltaro("AbaContato/SelRegistroOrigemTrafego")]
        public ActionResult<SelRegistro> SelRegistroOrigemTrafego(SelRegistroOrigemTrafegoRequest pFiltro)
        {
            // A static call with false and two string literals passed unchanged.
            return Ok(CacOrigemTrafegoModulo.SelRegistroOrigemTrafego(pFiltro, false, "ORIGEM_TRAFEGO", "Código;Descrição"));
        }


        [HttpPostBeltaro("AbaContratoRevisao/SelRegistroDocumentos", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroDocumentos(GerDocumentoSelRegistro pFiltro)
        {
            // Document search with the fixed argument 3.
            return Ok(gerDocumentoModulo.SelRegistroDocumentos(pFiltro, 3));
        }

        [HttpPostBeltaro("AbaGarantia/SelRegistroUltimoFornecedor", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroUltimoFornecedor(BuscaSelRegistro pFiltro)
        {
            // Static FatClienteModulo search for the last supplier, with the body filter passed
            // through.
            return Ok(FatClienteModulo.SelRegistroUltimoFornecedor(pFiltro));
        }

        [HttpGetBeltaro("AbaAgenda/RetornaDataAgenda/{empresa}/{revenda}", new int[] { 412, 500, 503 })]
        public ActionResult<OfiDataAgendaModel> RetornaDataAgenda(int empresa, int revenda)
        {
            // Reads the agenda date record for one empresa and revenda. As with the insert and
            // delete below, the last argument is null.
            return Ok(ofiDataAgendaModulo.RetornaDataAgenda(empresa, revenda, null));
        }

        [HttpPostBeltaro("AbaAgenda/InsereDataAgenda", new int[] { 412, 500, 503 })]
        public ActionResult<string> InsereDataAgenda([FromBody] OfiDataAgendaModel request)
        {
            // Insert and delete both take the whole OfiDataAgendaModel in the body, so deletion is
            // a POST rather than a DELETE with route keys.
            return Ok(ofiDataAgendaModulo.InsereDataAgenda(request, null));
        }

        [HttpPostBeltaro("AbaAgenda/DeletaDataAgenda", new int[] { 412, 500, 503 })]
        public ActionResult<string> DeleteDataAgenda([FromBody] OfiDataAgendaModel request)
        {
            return Ok(ofiDataAgendaModulo.DeleteDataAgenda(request, null));
        }

        [HttpPostBeltaro("AbaAgenda/SelRegistroMotivoGarantia")]
        public ActionResult<SelRegistro> SelRegistroMotivoGarantia(GerMotivoSelRegistroOfiParametro pFiltro)
        {
            // Static warranty-reason search, with the body filter passed through.
            return Ok(GerMotivoModulo.SelRegistroMotivoGarantia(pFiltro));
        }

        [HttpPostBeltaro("AbaAtendimento/SelRegistroOfiPoliticaPreco")]
        public ActionResult<SelRegistro> SelRegistroOfiPoliticaPreco(OfiPoliticaPrecoSelRegistro pFiltro)
        {
            // Uses the field instance with 0 and false, unlike the SelregistroPoliticaPreco
            // endpoint near the top, which passes 1 and true.
            return Ok(ofiPoliticaPrecoModulo.SelRegistroOfiPoliticaPreco(pFiltro, 0, false));
        }

        [HttpPostBeltaro("AbaAtendimento/SelRegistroOfiCategoriaOS")]
        public ActionResult<SelRegistro> SelRegistroOfiCategoriaOS(SelRegistroOfiCategoriaOS pFiltro)
        {
            // Work-order category search with both flags false.
            return Ok(ofiCategoriaOSModulo.SelRegistroOfiCategoriaOS(pFiltro, false, false));
        }

        [HttpPostBeltaro("AbaAtendimento/SelRegistroQuestionarioAgenda")]
        public ActionResult<SelRegistro> SelRegistroQuestionarioAgenda(CacQuestionarioModulo pFiltro)
        {
            // The body binds to CacQuestionarioModulo, and the static search gets false, a string
            // literal and true.
            return Ok(CacQuestionarioModulo.SelRegistroQuestionarioAgenda(pFiltro, false, "Código;Descrição", true));
        }

        [HttpPostBeltaro("AbaAtendimentoAutomatico/InstalacaoAcessorios/SelRegistroDepartamento", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroDepartamentoAtendimentoAutomatico([FromBody] SelFiltroGerDepartamentoModel pFiltro)
        {
            // Same department method as the debit-department search, with the flags reversed to
            // false, false, true.
            return Ok(gerDepartamentoModulo.SelRegistroDepartamento(pFiltro, false, false, true));
        }

        [HttpPostBeltaro("AbaAtendimentoAutomatico/InstalacaoAcessorios/SelRegistroVendedor", new int[] { 412, 500, 503 })]
        public ActionResult<SelRegistro> SelRegistroVendedor(SelRegistroVendedorModel pFiltro)
        {
            // Static salesperson search with the fixed argument 7.
            return Ok(FatVendedorModulo.SelRegistroVendedor(pFiltro, 7, false));
        }

        [HttpPostBeltaro("AbaAtendimentoAutomatico/IntegracaoRetread/SelRegistroServicoSolicitadoPadrao")]
        public ActionResult<SelRegistro> SelRegistroServicoSolicitadoPadrao(SelRegistroEmpresaRequest pFiltro)
        {
            // Default requested-service search for the retread integration tab, filtered by
            // empresa.
            return Ok(ofiServicoModulo.SelRegistroServicoSolicitadoPadrao(pFiltro));
        }


        /// <summary>
        /// empresa is not in the route, so a POST to this path reads it from the query string. The
        /// same holds for the other check-in actions that take plain int parameters.
        /// </summary>
        [HttpPostBeltaro("Mobile/Checkin/ObterListaMobChecklistCategoria")]
        public ActionResult<List<MobChecklistCategoriaModel>> ObterListaMobChecklistCategoria(int empresa)
        {
            return Ok(mobChecklistCategoriaModulo.ObterListaMobChecklistCategoria(empresa, null));
        }

        [HttpPostBeltaro("Mobile/Checkin/CriaRegistroMobChecklistCategoriaOficinaParametro")]
        public ActionResult<string> CriaRegistroMobChecklistCategoriaOficinaParametro(InsereMobChecklistMntParametrosOficina registro)
        {
            return Ok(mobChecklistCategoriaModulo.CriaRegistroMobChecklistCategoriaOficinaParametro(registro, null));
        }

        [HttpPostBeltaro("Mobile/Checkin/AlteraRegistroMobChecklistCategoriaOficinaParametro")]
        public ActionResult<string> AlteraRegistroMobChecklistCategoriaOficinaParametro(MobChecklistCategoriaModel registro)
        {
            return Ok(mobChecklistCategoriaModulo.AlteraRegistroMobChecklistCategoriaOficinaParametro(registro, null));
        }

        /// <summary>
        /// Deletion uses POST with empresa and categoria in the query string, not HttpDeleteBeltaro
        /// as the mechanic-checklist deletes do.
        /// </summary>
        [HttpPostBeltaro("Mobile/Checkin/ExcluiRegistroMobChecklistCategoria")]
        public ActionResult<string> ExcluiRegistroMobChecklistCategoria(int empresa,int categoria)
        {
            return Ok(mobChecklistCategoriaModulo.ExcluiRegistroMobChecklistCategoria(empresa,categoria, null));
        }

        [HttpPostBeltaro("Mobile/Checkin/ObterListaMobItemChecklistComDesCategoria")]
        public ActionResult<List<MobItemChecklistDesCategoria>> ObterListaMobItemChecklistComDesCategoria(int empresa)
        {
            // Lists checklist items with their category description attached, for one empresa from
            // the query string.
            return Ok(mobItemChecklistModulo.ObterListaMobItemChecklistComDesCategoria(empresa, null));
        }

        [HttpPostBeltaro("Mobile/Checkin/CriaRegistroMobItemChecklistOficinaParametro")]
        public ActionResult<string> CriaRegistroMobItemChecklistOficinaParametro(MobItemChecklistModelOficina registro)
        {
            return Ok(mobItemChecklistModulo.CriaRegistroMobItemChecklistOficinaParametro(registro, null));
        }

        /// <summary>
        /// The route text names a checklist category, but the action updates a checklist item
        /// through mobItemChecklistModulo. Clients reach it through this path.
        /// </summary>
        [HttpPostBeltaro("Mobile/Checkin/AlteraRegistroMobChecklistCategoriaOsParametro")]
        public ActionResult<string> AlteraRegistroMobItemChecklistOficinaParametro(MobItemChecklistModelOficina registro)
        {
            return Ok(mobItemChecklistModulo.AlteraRegistroMobItemChecklistOficinaParametro(registro, null));
        }

        [HttpPostBeltaro("Mobile/Checkin/ExcluiRegistroMobItemChecklist")]
        public ActionResult<string> ExcluiRegistroMobItemChecklist(int empresa, int itemChecklist)
        {
            // Like the category delete, this is a POST with both keys in the query string.
            return Ok(mobItemChecklistModulo.ExcluiRegistroMobItemChecklist(empresa, itemChecklist, null));
        }

        [HttpPostBeltaro("Mobile/ChecklistMecanico/ObterListaMobChecklistMecPasso/{empresa}")]
        public ActionResult<List<MobChecklistMecPassoModel>> ObterListaMobChecklistMecPasso(int empresa)
        {
            // Unlike the check-in actions, empresa here is a route segment.
            return Ok(mobChecklistMecPassoModulo.ObterListaMobChecklistMecPasso(empresa, null));
        }

        [HttpPostBeltaro("Mobile/ChecklistMecanico/CriaRegistroMobChecklistMecPasso")]
        public ActionResult<string> CriaRegistroMobChecklistMecPasso(MobChecklistMecPassoModel registro)
        {
            // The step record from the body is passed with null and a fixed true. The item create
            // below follows the same pattern.
            return Ok(mobChecklistMecPassoModulo.CriaRegistroMobChecklistMecPasso(registro, null, true));
        }

        [HttpPostBeltaro("Mobile/ChecklistMecanico/AlteraRegistroMobChecklistMecPasso/{empresaOriginal}/{passoOriginal}")]
        public ActionResult<string> AlteraRegistroMobChecklistMecPasso(MobChecklistMecPassoModel registro, int empresaOriginal, int passoOriginal)
        {
            // empresaOriginal and passoOriginal come from the route separately from the body
            // record, so the body may carry key values that differ from the ones in the route. The
            // module receives both.
            return Ok(mobChecklistMecPassoModulo.AlteraRegistroMobChecklistMecPasso(registro,empresaOriginal,passoOriginal, null));
        }

        [HttpDeleteBeltaro("Mobile/ChecklistMecanico/ExcluiRegistroMobChecklistMecPasso/{empresa}/{passo}")]
        public ActionResult<string> ExcluiRegistroMobChecklistMecPasso(int empresa, int passo)
        {
            // DELETE with both keys in the route, for example
            // ExcluiRegistroMobChecklistMecPasso/1/3 removes step 3 of empresa 1.
            return Ok(mobChecklistMecPassoModulo.ExcluiRegistroMobChecklistMecPasso(empresa, passo, null));
        }

        [HttpPostBeltaro("Mobile/ChecklistMecanico/ObterRegistroMobChecklistMecListaItemPasso/{empresa}/{passo}")]
        public ActionResult<List<MobChecklistMecItemModel>> ObterRegistroMobChecklistMecListaItemPasso(int empresa, int passo)
        {
            // Returns the checklist items of one step, identified by empresa and passo from the
            // route.
            return Ok(mobChecklistMecItemModulo.ObterRegistroMobChecklistMecListaItemPasso(empresa, passo, null));
        }

        [HttpPostBeltaro("Mobile/ChecklistMecanico/CriaRegistroMobChecklistMecItem")]
        public ActionResult<string> CriaRegistroMobChecklistMecItem(MobChecklistMecItemModel registro)
        {
            return Ok(mobChecklistMecItemModulo.CriaRegistroMobChecklistMecItem(registro, null, true));
        }

        [HttpPostBeltaro("Mobile/ChecklistMecanico/AlteraRegistroMobChecklistMecItem/{empresaOriginal}/{passoOriginal}/{itemOriginal}")]
        public ActionResult<string> AlteraRegistroMobChecklistMecItem(MobChecklistMecItemModel registro, int empresaOriginal, int passoOriginal, int itemOriginal)
        {
            // Three route keys travel with the body record, in the same way as the step update
            // above.
            return Ok(mobChecklistMecItemModulo.AlteraRegistroMobChecklistMecItem(registro, empresaOriginal, passoOriginal, itemOriginal, null));
        }

        [HttpDeleteBeltaro("Mobile/ChecklistMecanico/ExcluiRegistroMobChecklistMecItem/{empresa}/{passo}/{item}")]
        public ActionResult<string> ExcluiRegistroMobChecklistMecItem(int empresa, int passo, int item)
        {
            // DELETE with three route keys, for example .../1/3/7 passes empresa 1, passo 3 and
            // item 7.
            return Ok(mobChecklistMecItemModulo.ExcluiRegistroMobChecklistMecItem(empresa, passo, item, null));
        }


        [HttpPostBeltaro("AplicarParametrosOficina", new int[] { 412, 500, 503 })]
        public ActionResult<RetornoAplicarParametrosOficina> AplicarParametrosOficina(OfiParametroCompletoModel request)
        {
            // The whole parameter model from the body is applied in one module call, and its
            // RetornoAplicarParametrosOficina result is returned as is.
            return Ok(ofiParametroModulo.AplicarParametrosOficina(request));
        }
    }
}
