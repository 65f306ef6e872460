/*
 * Exposes the parts consultation screen as an HTTP API under the ConsultaPecaGerencial route: a
 * main item search plus one endpoint per detail tab (management data, allocations, kits,
 * alternatives, movements, third-party parts, parameters). Every action follows the same path:
 * bind the route, query or body values, make a single call into a module object or static module
 * method, and wrap the result in a 200 response. Any exception is turned into an ObjectResult by
 * ExceptionManager.RetornaMensagemDeErro and returned with that result's status code, or 500 when
 * it carries none. The module fields are created along with the controller instance, and ASP.NET
 * Core builds a new controller for each request, so no module state is shared between requests.
 * Only SelecionaPoliticaPreco and the module branch of ConsultaItens write request/response logs
 * through CNPUtils.GravaLogRequest.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Geral.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Tordavo.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Model;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Consulta
{
    [Route("ConsultaPecaGerencial")]
    [ApiController]
    public partial class SelPecaPaiController : ControllerBase
    {
        /// <summary>
        /// Used only by ObterListaModelosLayout. Like the other module fields, it is built in a
        /// field initializer, so a fresh instance exists for every request the controller serves.
        /// </summary>
        private readonly OfiParametroModulo ofiParametro = new OfiParametroModulo();
        /// <summary>
        /// Central module for this controller: most actions delegate straight to it. ConsultaItens
        /// also hands this same instance to moduloCompartilhado.ConsultaItens, so the shared search
        /// runs against the controller's own SelPecaPaiModulo.
        /// </summary>
        private SelPecaPaiModulo modulo = new SelPecaPaiModulo();
        /// <summary>
        /// Instance used by the main search and the monthly balance and transaction tabs;
        /// RetornaLegenda calls a static member of the same class instead of going through this
        /// field.
        /// </summary>
        private CompartilhadoPecasFaturamentoModulo moduloCompartilhado = new CompartilhadoPecasFaturamentoModulo();
        /// <summary>
        /// Serves the quantity, registration, demand, purchase order and location endpoints; the
        /// cost endpoint calls the static PecItemRevendaModulo.ObtemInfoCustoItem rather than this
        /// instance.
        /// </summary>
        private PecItemRevendaModulo moduloPIR = new PecItemRevendaModulo();
        private PecItemEstoqueModulo moduloPIE = new PecItemEstoqueModulo();
        private FatMovimentoCapaModulo moduloFMC = new FatMovimentoCapaModulo();
        /// <summary>
        /// Backs the three third-party parts endpoints: the list, the note display options and the
        /// "belongs to third parties" list.
        /// </summary>
        private PecasTerceirosModulo moduloTerceiros = new PecasTerceirosModulo();
        private PecPrecoHistoricoModulo moduloHistorico = new PecPrecoHistoricoModulo();
        /// <summary>
        /// Alternative data source for the main search: ConsultaItens uses it instead of the module
        /// path when the request carries a catalog filter and the integration parameter is on.
        /// </summary>
        private readonly Application.Tordavo.Services.FraProdutoService fraProdutoService = new Application.Tordavo.Services.FraProdutoService();
        /// <summary>
        /// Answers the per company/resale parameter check that decides which source ConsultaItens
        /// uses; it is not consulted anywhere else in this controller.
        /// </summary>
        private readonly FraParametroModulo fraParametroModulo = new FraParametroModulo();
        private const string rota = "ConsultaPecaGerencial";

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############              RETORNA LEGENDAS DA CONSULTA DE ITENS               ############### 
        // ############################################################################################# 
        // ############################################################################################# 


        [Route("Legenda/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<LegendaConsultaItensModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<List<LegendaConsultaItensModel>> RetornaLegenda(int empresa, int revenda)
        {
            // The same try/catch shape repeats in every action below. The module call is the only
            // work inside the try, so any exception it throws, including database or validation
            // failures, becomes an error response rather than reaching the framework.
            try
            {
                // empresa and revenda come from the route; a non-numeric segment fails model
                // binding and, because the class has [ApiController], the framework replies 400
                // before this line runs.
                var retorno = CompartilhadoPecasFaturamentoModulo.LegendaConsultaItens(empresa, revenda);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the exception to an ObjectResult whose Value is the
                // error body and whose StatusCode may be set (for example 412 or 503, as the
                // response attributes list) or left null.
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // The null-coalescing fallback means an error result with no status still goes out
                // as an error: a null StatusCode becomes 500, while a result carrying 412 is
                // passed through as 412.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Resolves to GET ConsultaPecaGerencial/GruposDePecas. selecionado has no route token and
        /// is a simple type, so it is bound from the query string and arrives as null when the
        /// caller omits it.
        /// </summary>
        [Route("GruposDePecas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<SelRegistro> SelecionaGruposPecas(string selecionado)
        {
            try
            {
                // The raw selection string is forwarded without trimming or checks; any parsing of
                // it is left to SelRegistroGerDepartamento's sibling methods in the module.
                var retorno = modulo.SelecionaGruposPecas(selecionado);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The route name (SelRegistroMarcas) differs from the action name, so clients must use the
        /// route text; selecionado again comes from the query string.
        /// </summary>
        [Route("SelRegistroMarcas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<SelRegistro> SelecionaMarcas(string selecionado)
        {
            try
            {
                // Calls the singular SelecionaMarca on the module, passing the same optional
                // selection string received.
                var retorno = modulo.SelecionaMarca(selecionado);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// codigoUsuario is an unconstrained route token, so any segment matches the route, but a
        /// non-integer value fails binding and yields an automatic 400.
        /// </summary>
        [Route("Funcoes/{codigoUsuario}")]
        [ProducesResponseType(200, Type = typeof(List<RespostaFuncao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<List<RespostaFuncao>> VerificaFuncoes(int codigoUsuario)
        {
            try
            {
                // The list of function answers is built entirely by the module for the given user
                // code; the controller adds nothing.
                var retorno = modulo.VerificaFuncoes(codigoUsuario);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// POST only. Under [ApiController] the complex dadosOrigem is read from the JSON body,
        /// while the nullable codigoContato and selecionados are read from the query string and
        /// stay null when absent.
        /// </summary>
        [Route("PoliticaPreco")]
        [ProducesResponseType(200, Type = typeof(FormacaoDePrecoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<FormacaoDePrecoModel> SelecionaPoliticaPreco(IdentificadorBaseAtendimentoModel dadosOrigem, int? codigoContato, int? selecionados)
        {
            try
            {
                // Both nullable integers are forwarded as received, so the module sees null rather
                // than zero when the query string omits them.
                var lista = modulo.SelecionaPoliticaPreco(dadosOrigem, codigoContato, selecionados);

                // The log is written after the module call and before the response, recording the
                // display URL, the serialized request body and the serialized result. Because it
                // sits inside the try, a failure while serializing or writing the log sends the
                // catch path's error response even though the price query succeeded.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(dadosOrigem), JsonConvert.SerializeObject(lista));

                return Ok(lista);
            }
            catch (Exception ex)
            {
                // The error log below runs after the exception has been converted, so it records
                // the converted result rather than the raw exception.
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // On failure the request body slot is logged as null and only the string form of
                // the error result is kept.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), null, exception.ToString());

                // The 503 listed in this action's attributes reaches the client through this line
                // when the error result carries that status.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// contato is a nullable long from the query string; the filter comes from the body.
        /// </summary>
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SelRegistro> SelRegistroGerDepartamento(IdentificadorBaseAtendimentoModel filtro, long? contato)
        {
            try
            {
                // The module returns an ActionResult<SelRegistro>-compatible value that is handed
                // back unchanged.
                var result = modulo.SelRegistroGerDepartamento(filtro, contato);
                // Returning the value directly relies on the implicit conversion to
                // ActionResult<SelRegistro>, which the framework writes as a 200 response just as
                // Ok(result) would.
                return result;
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// somenteCodigo is bound from the route and must parse as a boolean ("true" or "false",
        /// case-insensitive); any other segment fails binding and returns 400.
        /// </summary>
        [Route("SelRegistroEstado/{somenteCodigo}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SelRegistro> SelRegistroEstado(IdentificadorBaseAtendimentoModel filtro, bool somenteCodigo)
        {
            try
            {
                // The flag is passed through untouched to the module, which decides what reduced
                // output it produces.
                var result = modulo.SelRegistroEstado(filtro, somenteCodigo);

                return result;
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// POST with the filter in the body and no other inputs.
        /// </summary>
        [Route("SelRegistroCategoriaCliente")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SelRegistro> SelRegistroCategoriaCliente(IdentificadorBaseAtendimentoModel filtro)
        {
            try
            {
                // Delegates straight to the module and, as with the other SelRegistro endpoints,
                // returns the value without wrapping it in Ok.
                var result = modulo.SelRegistroCategoriaCliente(filtro);
                return result;
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Same shape as the category endpoint: body filter only, value returned through implicit
        /// conversion.
        /// </summary>
        [Route("SelRegistroTipoTransacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SelRegistro> SelRegistroTipoTransacao(IdentificadorBaseAtendimentoModel filtro)
        {
            try
            {
                // The transaction type selection is produced entirely by the module from the
                // filter.
                var result = modulo.SelRegistroTipoTransacao(filtro);

                return result;
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                   ABA PRINCIPAL DA CONSULTA                      ############### 
        // ############################################################################################# 
        // ############################################################################################# 



        [MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [MethodGroup("Catalogo.Oficina.Oficina")]
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [MethodGroup("Catalogo.Pecas.Balcao")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [MethodGroup("Catalogo.E-Commerce.E-Commerce")]
        [MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
        [Route("")]
        [ProducesResponseType(200, Type = typeof(List<SelPecaPaiModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<SelPecaPaiModel>> ConsultaItens(FiltroSelPecaPaiModel filtro, int? codigoDepartamento = null, DateTime? dataProcessamento = null)
        {
            // Main search endpoint: POST to the controller's base route itself, because the action
            // route is empty. The filter is read from the body; codigoDepartamento and
            // dataProcessamento come from the query string and default to null.
            try
            {
                // Declared without a value and assigned in both branches of the if below, so it is
                // always set before Ok is called.
                List<SelPecaPaiModel>? lista;

                // Both conditions must hold to use the external product service. The &&
                // short-circuits, so filtro.ConfiguracaoBase is only dereferenced and the
                // parameter lookup only performed when a catalog filter is present. Example:
                // FiltroCatalogo null goes straight to the module branch without querying the
                // parameter.
                if (filtro.FiltroCatalogo != null
                    && fraParametroModulo.UtilizaIntegracaoTordavo(filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda))
                {
                    // Produto vindo da API da Tordavo
                    lista = fraProdutoService.ProdutosPorDadosVeiculoBalcao(filtro);
                }
                else
                {
                    // The argument order here is dataProcessamento before codigoDepartamento, the
                    // reverse of the action's signature; keep this order if either parameter
                    // changes.
                    lista = moduloCompartilhado.ConsultaItens(modulo, filtro, dataProcessamento, codigoDepartamento);

                    // Only the module branch is logged; results from the external product service
                    // are returned without a request log entry.
                    CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), JsonConvert.SerializeObject(filtro), JsonConvert.SerializeObject(lista));
                }

                // If either source returns null, ASP.NET Core's default output handling sends 204
                // No Content instead of a 200 body.
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // Error logging here covers failures from both branches, including the parameter
                // lookup in the condition.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), null, exception.ToString());

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// GET with both keys in the route; the item is identified by company and stock item only,
        /// with no resale key.
        /// </summary>
        [Route("ObtemAutoGiro/{empresa}/{itemEstoque}")]
        [ProducesResponseType(200, Type = typeof(PecaAutoGiroModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<PecaAutoGiroModel> ConsultaAutoGiro(int empresa, int itemEstoque)
        {
            try
            {
                // The module builds the auto-replenishment model for that company and item; the
                // result is returned as-is.
                var result = modulo.ConsultaAutoGiro(empresa, itemEstoque);

                return Ok(result);

            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// GET keyed by company, resale and stock item, all three taken from route segments.
        /// </summary>
        [Route("AbaFord/{empresa}/{revenda}/{itemEstoque}")]
        [ProducesResponseType(200, Type = typeof(PecaFordModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<PecaFordModel> ConsultaAbaFord(int empresa, int revenda, int itemEstoque)
        {
            try
            {
                // The tab's model comes entirely from the module; the controller performs no
                // mapping.
                var result = modulo.ConsultaAbaFord(empresa, revenda, itemEstoque);

                return Ok(result);

            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Each MethodGroup attribute attaches one group name to this action; the action's own
        /// logic does not read them.
        /// </summary>
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("ItensSubstituidos/{itemEstoquePublico}")]
        [ProducesResponseType(200, Type = typeof(List<ItensSubstituidosSelPecaPaiModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<ItensSubstituidosSelPecaPaiModel>> ConsultaItensSubstituidos(IdentificadorBaseAtendimentoModel dadosOrigem, string itemEstoquePublico)
        {
            try
            {
                // Company and resale are taken from the body, while the item key is the string
                // route segment itemEstoquePublico, passed without conversion.
                var lista = modulo.ConsultaItensSubstituidos(dadosOrigem.Empresa, dadosOrigem.Revenda, itemEstoquePublico);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                              ABA GERENCIAL                       ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("ConsultaGerencialPecas")]
        [ProducesResponseType(200, Type = typeof(ToyGerencialPecasModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<ToyGerencialPecasModel> ConsultaGerencial(int empresa, int revenda, int itemEstoque)
        {
            // The three keys are plain integers from the query string; a missing one binds as 0
            // rather than failing.
            try
            {
                // Unlike other actions, this one builds a dedicated module per request with the
                // keys passed to its constructor, so it must be constructed before the tab data is
                // requested.
                var mdtToyGerencialPecas = new ToyGerencialPecasModulo(empresa, revenda, itemEstoque);

                // The aggregated management tab is computed from the keys captured by the
                // constructor above.
                var result = mdtToyGerencialPecas.RetornaAbaConsultaGerencialPecas();

                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// POST with the origin in the body and the item code in the route.
        /// </summary>
        [Route("QuantidadesItemRevenda/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(PecItemRevendaQuantidadesModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<PecItemRevendaQuantidadesModel> ConsultaQuantidadesItensRevenda(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem)
        {
            try
            {
                // Only company, resale and item are passed; the user in dadosOrigem is not
                // forwarded here.
                var lista = moduloPIR.ObtemQuantidadesItemRevenda(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// First of three actions named ConsultaQuantidadesEstoqueItens. They differ in parameter
        /// lists and each has its own route, so C# overloading and routing both resolve without
        /// conflict.
        /// </summary>
        [Route("QuantidadesFiliais/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(List<PecItemRevendaQuantidadesFiliaisModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<PecItemRevendaQuantidadesFiliaisModel>> ConsultaQuantidadesEstoqueItens(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem, DateTime? dataProcessamento)
        {
            try
            {
                // Here the whole origin object is passed, together with the optional processing
                // date from the query string, so the module can read any of its fields.
                var lista = moduloPIR.ObtemQuantidadesFiliais(dadosOrigem, codigoItem, dataProcessamento);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Second overload: the entire request model is the body, with no route or query
        /// parameters.
        /// </summary>
        [Route("QuantidadesEmpresas")]
        [ProducesResponseType(200, Type = typeof(List<PecItemRevendaQuantidadesEmpresasModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<PecItemRevendaQuantidadesEmpresasModel>> ConsultaQuantidadesEstoqueItens(PecQuantidadeEstoqueRequest dadosOrigem)
        {
            try
            {
                // PecQuantidadeEstoqueRequest is passed unchanged, leaving all selection of
                // companies to the module.
                var lista = moduloPIR.ObtemQuantidadesEmpresas(dadosOrigem);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                             ABA ALOCAÇÕES                        ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("ConsultaAlocacoes")]
        [ProducesResponseType(200, Type = typeof(AlocacoesModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<AlocacoesModel> ConsultaAlocacoes(PecaAlocacoesRequestModel dados)
        {
            // The allocations request model comes from the body; 412 is among the documented
            // statuses for module-raised conditions.
            try
            {
                // One module call produces the whole allocations model.
                var lista = modulo.ConsultaAlocacoes(dados);

                return Ok(lista);

            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// POST check that returns a result object rather than throwing for a negative answer, as
        /// the 200 response type shows.
        /// </summary>
        [Route("VerificaAbrirAtendimentoBalcao")]
        [ProducesResponseType(200, Type = typeof(VerificaAbrirAtendimentoBalcaoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<VerificaAbrirAtendimentoBalcaoResult> VerificaAbrirAtendimentoBalcao(VerificaAbrirAtendimentoBalcaoRequest dados)
        {
            try
            {
                // The decision is made by the module from the request; the controller only wraps
                // it in Ok.
                var result = modulo.VerificaAbrirAtendimentoBalcao(dados);

                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Body-only POST returning a client name model.
        /// </summary>
        [Route("BuscaClienteAtendimento")]
        [ProducesResponseType(200, Type = typeof(ClienteNomeModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<ClienteNomeModel> BuscaClienteAtendimento(BuscaClienteAtendimentoRequest dados)
        {
            try
            {
                // The client lookup is entirely in the module; a null result would go out as 204.
                var result = modulo.BuscaClienteAtendimento(dados);

                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                       ABA INFORMAÇÕES GERENCIAIS                 ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("InfoGerencial/Cadastro/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(PecItemRevendaInfoCadastroModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<PecItemRevendaInfoCadastroModel> ConsultaInfoGerencialCadastro(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem)
        {
            // Management info tabs: each takes the origin in the body and the item code in the
            // route.
            try
            {
                // Forwards company, resale, item and the user from the body, so results can depend
                // on the calling user.
                var lista = moduloPIR.ObtemInfoCadastroItem(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem, dadosOrigem.Usuario);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("InfoGerencial/Custo/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(PecItemRevendaInfoCustoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<PecItemRevendaInfoCustoModel> ConsultaInfoGerencialCusto(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem)
        {
            // Cost info endpoint with the same body and route inputs as the registration tab.
            try
            {
                // Uses the static ObtemInfoCustoItem, not the moduloPIR instance, and always
                // passes true as the last argument; callers cannot change that flag.
                var lista = PecItemRevendaModulo.ObtemInfoCustoItem(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem, dadosOrigem.Usuario, true);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("InfoGerencial/Preco/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(PecItemEstoquePrecosModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<PecItemEstoquePrecosModel> ConsultaInfoGerencialPreco(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem)
        {
            try
            {
                // Price info is requested by company, item and user only; the resale in
                // dadosOrigem is ignored at this level.
                var lista = moduloPIE.ObtemInfoPrecoItem(dadosOrigem.Empresa, codigoItem, dadosOrigem.Usuario);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("InfoGerencial/QuantidadePedida/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<int> ConsultaInfoGerencialQuantidadePedida(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem)
        {
            try
            {
                // Static call returning an int quantity despite the variable name; it is sent as
                // the 200 body.
                var lista = PecItemPedidoModulo.QuantidadePedidaItem(dadosOrigem.Empresa, codigoItem, dadosOrigem.Usuario);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("InfoGerencial/UltimoMovimento/{tipoMovimento}/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(UltimoMovimentoItensModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<UltimoMovimentoItensModel> ConsultaInfoGerencialUltimosMovimentos(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem, string tipoMovimento)
        {
            try
            {
                // The movement type becomes a boolean: "C" or "c" gives true, any other route
                // value gives false, so an unknown type is treated the same as the non-C case
                // rather than rejected.
                var lista = modulo.ObtemUltimoMovimentoItem(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem, dadosOrigem.Usuario, tipoMovimento.ToUpper() == "C");

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("InfoGerencial/DemandaAtual/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(PecItemRevendaInfoDemandaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<PecItemRevendaInfoDemandaModel> ConsultaInfoGerencialDemanda(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem)
        {
            try
            {
                // Demand info uses the instance module with company, resale, item and user.
                var lista = moduloPIR.ObtemInfoDemandaItem(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem, dadosOrigem.Usuario);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("InfoGerencial/DadosMovimento/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(DadosMovimentoItensModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<DadosMovimentoItensModel> ConsultaInfoGerencialDadosMovimento(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem, DateTime? dataProcessamento)
        {
            try
            {
                // The optional processing date comes from the query string and is forwarded as
                // null when absent.
                var lista = modulo.ObtemDadosMovimentoItem(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem, dadosOrigem.Usuario, dataProcessamento);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("InfoGerencial/OrdemCompra/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(PecItemRevendaInfoOrdemCompra))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<PecItemRevendaInfoOrdemCompra> ConsultaInfoGerencialOrdemCompra(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem)
        {
            try
            {
                // Purchase order info for the item, keyed like the other management tabs.
                var lista = moduloPIR.ObtemInfoOrdemCompra(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem, dadosOrigem.Usuario);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("InfoGerencial/OrdemCompra/Historico/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(List<PecDemandaHistoricaInfoGerencialModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<PecDemandaHistoricaInfoGerencialModel>> ConsultaInfoGerencialHistoricoOrdemCompra(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem)
        {
            try
            {
                // Historical demand rows for the purchase order tab come from SelPecaPaiModulo,
                // not moduloPIR.
                var lista = modulo.ObtemDemandaHistoricaInfoGerencial(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem, dadosOrigem.Usuario);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("InfoGerencial/HistoricoDemanda/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(List<InfoGerencialHistoricoDemandaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<InfoGerencialHistoricoDemandaModel>> ConsultaInfoGerencialHistoricoDemanda(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem, DateTime? dataProcessamento)
        {
            try
            {
                // Passes the whole origin plus the optional date so the module builds the monthly
                // history itself.
                var lista = modulo.ObtemDemandaHistoricaMensalInfoGerencial(dadosOrigem, codigoItem, dataProcessamento);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                                 ABA KITS                         ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("Kits/{empresa}/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(List<KitsBaseModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        public ActionResult<List<KitsBaseModel>> AchaKitsDoItem(int empresa, int codigoItem)
        {
            // GET with company and item in the route; no body is read.
            try
            {
                // Lists the kits that contain the item for that company.
                var lista = modulo.ObtemKitsDoItem(empresa, codigoItem);

                return Ok(lista);

            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The kit number comes from the route while the extra-information filter comes from the
        /// body.
        /// </summary>
        [Route("ItensDoKit/{kit}")]
        [ProducesResponseType(200, Type = typeof(List<ItensDoKitModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<ItensDoKitModel>> AchaItensDoKit(int kit, SelPecaFiltroOutrasInformacoesModel filtro)
        {
            try
            {
                // Note the argument order: filter first, then kit, reversed from the action's
                // parameters.
                var lista = modulo.ObtemItensDoKit(filtro, kit);

                return Ok(lista);

            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                         ABA ITENS ALTERNATIVOS                   ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("ItensAlternativos")]
        [ProducesResponseType(200, Type = typeof(List<ItensAlternativosModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<ItensAlternativosModel>> AchaItensAlternativos(SelPecaFiltroOutrasInformacoesModel filtro)
        {
            try
            {
                // Alternatives are found from the body filter alone, with no route keys.
                var lista = modulo.ObtemItensAlternativos(filtro);

                return Ok(lista);

            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                           ABA SOLICITAÇÕES                       ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("SolicitacoesDeCompra/{empresa}/{revenda}/{itemEstoque}")]
        [ProducesResponseType(200, Type = typeof(SolicitacoesCompraModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<SolicitacoesCompraModel> ObtemSolicitacoesDeCompra(int empresa, int revenda, int itemEstoque)
        {
            try
            {
                // Purchase requests for the item are loaded by company, resale and stock item from
                // the route.
                var result = modulo.ObtemSolicitacoesDeCompra(empresa, revenda, itemEstoque);

                return Ok(result);

            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                      ABA OUTRAS INFORMAÇÕES                      ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("OutrasInformacoes")]
        [ProducesResponseType(200, Type = typeof(PecaOutrasInformacoesModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<PecaOutrasInformacoesModel> OutrasInformacoes(SelPecaFiltroOutrasInformacoesModel filtro)
        {
            try
            {
                // The other-information model is built from the same filter type used by the kit
                // and alternatives tabs.
                var result = modulo.ObtemOutrasInformacoes(filtro);

                return Ok(result);

            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                      ABA PEÇAS POR ARMAZÉM                       ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("ObtemPecasPorArmazem")]
        [ProducesResponseType(200, Type = typeof(AbaPecasPorArmazemModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<AbaPecasPorArmazemModel> PecasPorArmazem(PecaArmazemModel dados)
        {
            try
            {
                // Parts per warehouse come from a single module call with the body model.
                var result = modulo.ObtemPecasPorArmazem(dados);

                return Ok(result);

            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                      ABA LOCALIZAÇÕES                       ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("Localizacoes/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(PecItemRevendaLocalizacoesModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<PecItemRevendaLocalizacoesModel> ConsultaLocalizacoes(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem)
        {
            try
            {
                // Locations are looked up by company, resale and item only; the user is not
                // passed.
                var lista = moduloPIR.ObtemLocalizacoes(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                        ABA MOVIMENTAÇÕES                        ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("DetalhesPedidos")]
        [ProducesResponseType(200, Type = typeof(List<PecItemPedidoSelPecaPaiModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<PecItemPedidoSelPecaPaiModel>> ConsultaDetalhesPedidos(FiltroPedidosSelPecaPaiModel filtro)
        {
            try
            {
                // Static module call that takes the whole orders filter.
                var lista = PecItemPedidoModulo.ObtemDetalhesPedidosDoItem(filtro);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("TransitoMontadora")]
        [ProducesResponseType(200, Type = typeof(double))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<double> ConsultaTransitoMontadora(FiltroPedidosSelPecaPaiModel filtro)
        {
            try
            {
                // Returns the in-transit quantity as a double, sent as the 200 body.
                var lista = PecItemPedidoModulo.QuantidadeTransitoMontadora(filtro);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("DataClassificacao")]
        [ProducesResponseType(200, Type = typeof(PecParametroDataClassificacao))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<PecParametroDataClassificacao> ConsultaDataClassificacao(IdentificadorBaseAtendimentoModel dadosOrigem)
        {
            try
            {
                // Reads the classification date parameter for the company and resale in the body;
                // the call is static.
                var parametro = PecParametroModulo.GetParametroDataDeClassificacao(dadosOrigem.Empresa, dadosOrigem.Revenda);

                return Ok(parametro);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("DetalhesMovimentacao/Saldo/{codigoItem}/{anoReferencia}/{mesReferencia}")]
        [ProducesResponseType(200, Type = typeof(SaldoMovimentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<SaldoMovimentoModel> ConsultaSaldosMovimento(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem, int anoReferencia, int mesReferencia)
        {
            try
            {
                // Builds the first day of the requested month. An out-of-range month such as 13
                // makes the DateTime constructor throw ArgumentOutOfRangeException, which the
                // catch turns into an error response; mesReferencia 3 yields day 1 of month 3 of
                // anoReferencia.
                var dataPerido = new DateTime(anoReferencia, mesReferencia, 1);

                // Balances are requested for the period starting at that first day, passed
                // together with the user from the body.
                var lista = moduloCompartilhado.ObtemSaldosDoItem(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem, dadosOrigem.Usuario, dataPerido);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("ObtemEncomendas")]
        [ProducesResponseType(200, Type = typeof(PecaEncomendaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<PecaEncomendaModel> ObtemEncomendas(EncomendaModel encomenda)
        {
            try
            {
                // The orders-on-request model is produced from the body; a 503 can reach the
                // client through the catch.
                var result = modulo.ObtemEncomendas(encomenda);

                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        /// <summary>
        /// Monthly transactions tab, tagged with the same two group names as the other management
        /// tabs.
        /// </summary>
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("DetalhesMovimentacao/Transacoes/{codigoItem}/{anoReferencia}/{mesReferencia}")]
        [ProducesResponseType(200, Type = typeof(List<FatMovimentoItemMovimentacaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<FatMovimentoItemMovimentacaoModel>> ConsultaMovimentosDoMes(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem, int anoReferencia, int mesReferencia)
        {
            try
            {
                // Unlike the balance tab, year and month are passed as separate integers, so no
                // DateTime is built and an invalid month is left for the module to handle.
                var lista = moduloCompartilhado.ListaMovimentosItens(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem, dadosOrigem.Usuario, anoReferencia, mesReferencia);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("DetalhesMovimentacao/VendasPerdidas/{codigoItem}/{anoReferencia}/{mesReferencia}")]
        [ProducesResponseType(200, Type = typeof(List<PecVendaPerdidaShortModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<PecVendaPerdidaShortModel>> ConsultaVendasPerdidasDoMes(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem, int anoReferencia, int mesReferencia)
        {
            try
            {
                // Static call listing lost sales for the item in the given year and month.
                var lista = PecVendaPerdidaModulo.ListaVendasPerdidas(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem, dadosOrigem.Usuario, anoReferencia, mesReferencia);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("DetalhesMovimentacao/OS/{codigoItem}/{anoReferencia}/{mesReferencia}")]
        [ProducesResponseType(200, Type = typeof(List<OfiPecaOrdemServicoMovimentacaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<OfiPecaOrdemServicoMovimentacaoModel>> ConsultaMovimentosOS(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem, int anoReferencia, int mesReferencia)
        {
            try
            {
                // Static call listing service order movements for the item in the given year and
                // month.
                var lista = OfiPecaOrdemServicoModulo.ListaOrdemServicoMovimentacao(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem, dadosOrigem.Usuario, anoReferencia, mesReferencia);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("Transito/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(List<FatMovimentoItemMovimentacaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<FatMovimentoItemMovimentacaoModel>> ConsultaItensEmTransito(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem)
        {
            try
            {
                // In-transit items come from moduloFMC keyed by company, resale and item.
                var lista = moduloFMC.ListaItensEmTransito(dadosOrigem.Empresa, dadosOrigem.Revenda, codigoItem);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("HistoricoPrecos/{empresa}/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(List<PecPrecoHistoricoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        public ActionResult<List<PecPrecoHistoricoModel>> ConsultaHistoricoPrecoItens(int empresa, int codigoItem)
        {
            try
            {
                // Price history is keyed by company and item from the route; resale plays no part.
                var lista = moduloHistorico.ListaPrecoHistorico(empresa, codigoItem);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("ItensAssociados")]
        [ProducesResponseType(200, Type = typeof(List<PecItemAssociadoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<PecItemAssociadoModel>> AchaItensAssociados(SelPecaFiltroOutrasInformacoesModel filtro)
        {
            try
            {
                // Associated items are found from the body filter.
                var lista = modulo.ObtemItensAssociados(filtro);

                return Ok(lista);

            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        /// <summary>
        /// tipoMotivo has no route token, so it comes from the query string and may be null.
        /// </summary>
        [Route("VendaPerdida/Motivo/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(List<MotivoVendaPerdidaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<MotivoVendaPerdidaModel>> ConsultaMotivosVendaPerdida(IdentificadorBaseAtendimentoModel dadosOrigem, int codigoItem, string tipoMotivo)
        {
            try
            {
                // The reason type is forwarded as received, along with the origin and item.
                var lista = modulo.ListaMotivosVendaPerdida(dadosOrigem, codigoItem, tipoMotivo);

                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Registers a lost sale; the response body is whatever text the module returns.
        /// </summary>
        [Route("VendaPerdida")]
        [ProducesResponseType(200, Type = typeof(List<OfiPecaOrdemServicoMovimentacaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<string> RegistraVendaPerdida(ParametrosRegistroVendaPerdidaModel dadosVendaPerdida)
        {
            try
            {
                // Static call that takes the whole registration model from the body.
                var retorno = CompartilhadoPecasCRMModulo.RegistraVendaPerdida(dadosVendaPerdida);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                 SELEÇÃO DE PEÇAS LOTES ECONOMICOS - DSH             ###############
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("LotesEconomicosDSH/ValidaCampos/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(LotesDSHMostrarCamposModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<LotesDSHMostrarCamposModel> ConsultaQuantidadesEstoqueItens(int empresa, int revenda)
        {
            // Third ConsultaQuantidadesEstoqueItens overload; despite the shared name it returns
            // field visibility for the lots tab and is reached by GET with route keys.
            try
            {
                // The module decides which lots tab fields to show for the company and resale.
                var dados = modulo.ValidaCamposAbaLotesDSH(empresa, revenda);
                return Ok(dados);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("LotesEconomicosDSH/{empresa}/{revenda}/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(PecLotesEconomicoResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<PecLotesEconomicoResponse> ObterDadosLotesDSH(int empresa, int revenda, int codigoItem)
        {
            try
            {
                // Economic lot data for the item is returned exactly as the module builds it.
                var result = modulo.ObterDadosLotesDSH(empresa, revenda, codigoItem);
                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("SelecionaFornecedoresDsh")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SelRegistro> SelecionaFornecedoresDsh(DadosSelFornecedoresDshModel fornecedoresDsh)
        {
            try
            {
                // Unpacks company, resale and the current selection from the body model before
                // calling the module.
                var result = modulo.SelecionaFornecedoresDsh(fornecedoresDsh.Empresa, fornecedoresDsh.Revenda, fornecedoresDsh.Selecionados);
                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("SelecionaClasseFabrica")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SelRegistro> SelClasseFabrica(DadosSelClasseFabricaModel dados)
        {
            try
            {
                // Same unpacking pattern for the factory class selection.
                var result = modulo.SelClasseFabrica(dados.Empresa, dados.Revenda, dados.Selecionados);
                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                          ABA VW                              ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("AbaVw/{empresa}/{revenda}/{itemEstoque}")]
        [ProducesResponseType(200, Type = typeof(PecaAbaVwModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<PecaAbaVwModel> ObterAbaVw(int empresa, int revenda, int itemEstoque)
        {
            try
            {
                // GET tab keyed by company, resale and stock item; the module builds the whole
                // model.
                var result = modulo.ObtemAbaVw(empresa, revenda, itemEstoque);
                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                           ABA IXVIVAN                            ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("AbaIxvivan/{empresa}/{itemEstoque}")]
        [ProducesResponseType(200, Type = typeof(PecaIxvivanModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<PecaIxvivanModel> ObterAbaIxvivan(int empresa, int itemEstoque)
        {
            try
            {
                // This tab is keyed only by company and stock item, with no resale.
                var result = modulo.ObtemAbaIxvivan(empresa, itemEstoque);
                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                        PARAMETROS DO DMS PARA PEÇAS                   ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("Parametros/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(PecParametrosDMSPrecoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<PecParametrosDMSPrecoModel> ObterParametrosPecasDMS(int empresa, int revenda, int usuario)
        {
            try
            {
                // The user code is taken from the route, so parameters may differ per user as well
                // as per company and resale.
                PecParametrosDMSPrecoModel retorno = modulo.ObterParametrosSelPecaPai(empresa, revenda, usuario);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("Parametros/ObterListaModelosLayout/{tipoDocumento}")]
        [ProducesResponseType(200, Type = typeof(List<GerLayoutDocumentosBalcaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<List<GerLayoutDocumentosBalcaoModel>> ObterListaModelosLayout(DocumentosParaEscolhaDoLayoutEnum tipoDocumento)
        {
            try
            {
                // Only action using ofiParametro. tipoDocumento is bound from the route as an
                // enum, accepting its name or numeric value; an unparsable segment gets a 400.
                List<GerLayoutDocumentosModel> retorno = ofiParametro.ObterListaModelosLayout(tipoDocumento);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                       PECAS DE TERCEIROS                 ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("PecasTerceiros")]
        [ProducesResponseType(200, Type = typeof(List<PecasTerceirosModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<PecasTerceirosModel>> ListaRegistrosPecasTerceiros(FiltroPecasTerceirosModel filtro)
        {
            try
            {
                // The third-party parts list is built from the body filter alone.
                var ret = moduloTerceiros.ObterListaPecasTerceiros(filtro);

                return Ok(ret);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        /// <summary>
        /// GET with no inputs; the options returned do not depend on the request.
        /// </summary>
        [Route("PecasPertenceTerceiros/OpcoesTipoMostrarNotas")]
        [ProducesResponseType(200, Type = typeof(OpcoesTipoMostrarNotasModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<OpcoesTipoMostrarNotasModel> ListaOpcoesTipoMostrarNotas()
        {
            try
            {
                // Options are obtained from moduloTerceiros without any filter.
                var ret = moduloTerceiros.TipoMostrarNotas();

                return Ok(ret);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [Route("PecasPertenceTerceiros")]
        [ProducesResponseType(200, Type = typeof(List<PecasTerceirosModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<List<PecasTerceirosModel>> ListaRegistrosPecasPertenceTerceiros(FiltroPecasPertenceTerceirosModel filtro)
        {
            try
            {
                // Same as the third-party list but with the "belongs to third parties" filter
                // type.
                var ret = moduloTerceiros.ObterListaPecasPertenceTerceiros(filtro);

                return Ok(ret);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                    Parametros Compartilhado                  ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("AlteraDepartamentoContato/{empresa}/{revenda}/{contato}/{departamento}/{codigoOrigem}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<string> AlteraDepartamentoContato(int empresa, int revenda, long contato, int departamento, int codigoOrigem)
        {
            // Company, resale, contact and department all come from the route of this GET.
            try
            {
                // A new CacContatoModulo is created for this call alone, since the controller
                // keeps no field for it.
                new CacContatoModulo().AlteraDepartamentoContato(empresa, revenda, contato, departamento);
                // Success returns an empty 200 with no body; any failure in the update goes
                // through the shared catch.
                return Ok();
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
