/*
 * Exposes the workshop request ("solicitação") endpoints under "Oficina/Solicitacao". Each action
 * takes route values or a body model and hands them to a module that does the real work. Most
 * actions call the ofiSolicitacaoModulo or atendimentoOficinaModulo fields, while a few create
 * GerMotivoModulo, ItensRejeitadosModulo or helper modules on the spot. A successful call returns
 * 200 with the module's result or a fixed Portuguese message. Every exception is caught and turned
 * into an HTTP reply by ExceptionManager.RetornaMensagemDeErro. The two fields are the only state,
 * and they live only as long as one controller instance.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.DTO.Results;
using MelveLin.DTO.Results.Geral;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.Pecas.Modulos;
using ClosedXML.Excel;
using System.Net.Http;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using System.Data.Common;
using Microsoft.ApplicationInsights;
using Microsoft.Extensions.Configuration;
using MelveLin.Oficina;
using MelveLin.Financeiro.Modulo;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.Geral.Compartilhado;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// Canais / Solicitação
    /// </summary>
    [Route("Oficina/Solicitacao")]
    [ApiController]
    public class OfiSolicitacaoController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so this initializer builds a
        /// new module for each request and nothing it holds is shared between requests. It serves
        /// the listing, linking, XENTRY, selector and field-update actions below.
        /// </summary>
        private OfiSolicitacaoModulo ofiSolicitacaoModulo = new OfiSolicitacaoModulo();
        /// <summary>
        /// Built with a null constructor argument. It serves the cancel, delete, section, service
        /// type, price policy, rejected-entry and quick-revision actions, and like the field above
        /// it is renewed with each controller instance.
        /// </summary>
        private AtendimentoOficinaModulo atendimentoOficinaModulo = new AtendimentoOficinaModulo(null);

        /// <summary>
        /// validar a solicitação do cliente dipoe da criação da os
        /// </summary>
        [HttpPost("VerificaSolicitacaoVW/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> VerificaSolicitacaoVW(int Empresa, int Revenda, long Contato,[FromBody] VerificaDescricaoComboListaVWMobileModel model)
        {
            try
            {
                // Only the ListSolicitacao member of the body reaches the module, together with
                // the three route values; other body members are not read here. The module call
                // returns nothing, so success is an empty 200 and any validation failure has to
                // surface as an exception caught below.
                ofiSolicitacaoModulo.ValidaGravaSolicitacao(Empresa,Revenda,Contato,model.ListSolicitacao);
                return Ok();
            }
            catch (Exception ex)
            {
                // Every action in this controller ends in this same catch. RetornaMensagemDeErro
                // maps the exception to an ObjectResult, and that result's status and value are
                // copied into the reply, so the 412 and 500 responses listed in the attributes
                // come only through this path.
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) covers an ObjectResult with no status code, so an
                // exception the manager leaves unclassified still answers 500 rather than a null
                // status.
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Método POST de OfiSolicitacao - CriaRegistroOfiSolicitacao
        /// </summary>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CriaRegistroOfiSolicitacao([FromBody] OfiSolicitacaoModel Registro)
        {
            try
            {
                // The module receives the body model plus two nulls and true. These three extra
                // arguments are fixed here, so every call from this endpoint uses the same variant
                // of the creation routine.
                ofiSolicitacaoModulo.CriaRegistroOfiSolicitacao(Registro, null, null, true);
                // The interpolation only splices in a constant, so the body is always "Solicitação
                // inserido(a) com sucesso!". Nothing the module produces is passed back to the
                // caller.
                return Ok($"{"Solicitação"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Método PUT de OfiSolicitacao - AlteraRegistroOfiSolicitacao
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlteraRegistroOfiSolicitacao([FromBody] OfiSolicitacaoModel Registro)
        {
            try
            {
                // The alteration receives the whole body model with null as its second argument.
                // Success returns the fixed message, and any failure takes the shared catch reply.
                ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacao(Registro, null);
                return Ok($"{"Solicitação"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Método DELETE de OfiSolicitacao
        /// </summary>
        [HttpDelete]
        [Route("CancelaRegistroOfiSolicitacao/{Empresa}/{Revenda}/{Contato}/{NroSolicitacao}/{MotivoCancelamento}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CancelaRegistroOfiSolicitacao(int Empresa, int Revenda, long Contato, int NroSolicitacao, string MotivoCancelamento)
        {
            try
            {
                // All five route segments arrive from the URL, including the free-text
                // cancellation reason, so a client must URL-encode the reason. A non-numeric
                // Empresa, Revenda, Contato or NroSolicitacao fails model binding, and
                // [ApiController] answers 400 before this line runs.
                ofiSolicitacaoModulo.CancelaOfiSolicitacao(Empresa, Revenda, Contato, NroSolicitacao, MotivoCancelamento,null);
                return Ok();
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Adicionar atendimento de solicitação 
        /// </summary>
        [HttpPost]
        [Route("AdicionarAtendimentoSolicitacaoAutoShop")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AdicionarAtendimentoSolicitacaoAutoShop(SolicitacaoAutoShopModel model)
        {
            try
            {
                // The model has no [FromBody] attribute, but [ApiController] infers body binding
                // for complex types, so the JSON body fills it. The same holds for the other model
                // parameters below that name no explicit source.
                ofiSolicitacaoModulo.AdicionarAtendimentoSolicitacaoAutoShop(model,null);
                return Ok("Solicitação incluída com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Obter lista de solicitações do cliente
        /// </summary>
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpGet("RetornarListaSolicitacoes/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200,Type = typeof(IList<OfiSolicitacaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RetornarListaSolicitacoes(int empresa, int revenda, int contato)
        {
            try
            {
                // Here the route contato is bound as int and passed with null and false. The
                // ObterListaSolicitacoes action further down calls the same method with true
                // instead, so the two endpoints differ in that flag and in the
                // RetornaCoresTabelaSolicitacao step.
                return Ok(ofiSolicitacaoModulo.ObterListaOfiSolicitacao(empresa, revenda, contato,null, false));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        ///<summary>
        ///Carrego as solicitacoes
        ///</summary>
        ///<remarks>
        ///Caso da requisição ocorrer com sucesso retorna uma lista com as solicitações cadastradas
        ///</remarks>
        [HttpGet("RetornarListaSolicitacoes/{empresa}/{revenda}/{nroOs}/{orcamento}")]
        [ProducesResponseType(200, Type = typeof(List<OfiSolicitacaoResultModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiSolicitacaoResultModel>> RetornarListaSolicitacoes(int empresa, int revenda, int nroOs, bool orcamento, int? codigoOrigem)
        {
            try
            {
                // This overload's template has four segments, so it is routed apart from the
                // three-segment RetornarListaSolicitacoes above. codigoOrigem is not in the
                // template, so it is read from the query string and is null when absent.
                var lista = ofiSolicitacaoModulo.ObterListaOfiSolicitacao(empresa, revenda, nroOs, orcamento, null);
                // The list from the previous call goes to RetornaCoresTabelaSolicitacao together
                // with codigoOrigem, and only that method's result is sent back; the first list is
                // not returned on its own.
                return Ok(ofiSolicitacaoModulo.RetornaCoresTabelaSolicitacao(lista, codigoOrigem));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Alerar registro da solicitação Auto Shop
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistroOfiSolicitacaoAutoShop")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroOfiSolicitacaoAutoShop(SolicitacaoAutoShopModel model)
        {
            try
            {
                // This is the PUT counterpart of AdicionarAtendimentoSolicitacaoAutoShop. It takes
                // the same SolicitacaoAutoShopModel body and null second argument but calls a
                // different module method.
                ofiSolicitacaoModulo.AlteraRegistroOfiSolicitacaoAutoShop(model, null);
                return Ok("Solicitação alterada com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Obter solicitações com origem atendimento Auto Shop
        /// </summary>
        /// <param name="empresa">Filtro empresa</param>
        /// <param name="revenda">Filtro revenda</param>
        /// <param name="contato">Filtro contato</param>
        /// <returns>lista de solicitações</returns>
        [HttpGet("RetorarListaSolicitacaoAtivasAtendimentoAutoShop/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type= typeof(IList<OfiSolicitacaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RetorarListaSolicitacaoAtivasAtendimentoAutoShop(int empresa,int revenda,int contato)
        {
            try
            {
                // The route spells the name "RetorarListaSolicitacaoAtivasAtendimentoAutoShop",
                // and clients must use that exact spelling. The module's list is returned as is,
                // without the RetornaCoresTabelaSolicitacao step used by other listings.
                return Ok(ofiSolicitacaoModulo.RetorarListaSolicitacaoAtivasAtendimentoAutoShop(empresa,revenda,contato,null));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Obter seletor de registro motivo de cancelamento
        /// </summary>
        /// <returns>Seletor de registro</returns>
        [HttpPost]
        [Route("SelRegistroMotivoCancelamentoAutoShop")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMotivoCancelamentoAutoShop(OfiSolicitacaoSelRegistro pFiltro)
        {
            try
            {
                // The filter body goes straight to the module and its SelRegistro is returned
                // unchanged. Unlike most module calls in this controller, no extra null argument
                // is sent.
                return Ok(ofiSolicitacaoModulo.SelRegistroMotivoCancelamentoAutoShop(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Obter auto work filtro de motivo de cancelamento
        /// </summary>
        /// <returns>Lista de registro paginado</returns>
        [HttpPost]
        [Route("ObterMotivoCancelamentoAutoShopPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<GerMotivoFiltro>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<GerMotivoFiltro>> ObterMotivoCancelamentoAutoShopPaginado(SQLPaginacaoRequest<GerMotivoFiltro, SQLPaginacaoDadosAdicionaisModel> request)
        {
            try
            {
                // A new GerMotivoModulo is created for each call instead of being held in a field.
                // The paged request, with its filter and additional-data models, is passed
                // untouched and the paged result comes back as is.
                return Ok(new GerMotivoModulo().ObterMotivoCancelamentoAutoShopPaginado(request));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Obter lista de solicitações do cliente
        /// </summary>
        [HttpGet("RetornarListaSolicitacoesCanceladasAtendimentoAutoShop/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(IList<OfiSolicitacaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RetornarListaSolicitacoesCanceladasAtendimentoAutoShop(int empresa, int revenda, int contato)
        {
            try
            {
                // The route says "RetornarListaSolicitacoesCanceladas…" but the module method is
                // RetorarListaSolicitacaoCanceladaAtendimentoAutoShop. It takes the three route
                // ints and null, and its list is returned unchanged.
                return Ok(ofiSolicitacaoModulo.RetorarListaSolicitacaoCanceladaAtendimentoAutoShop(empresa, revenda, contato, null));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Obter seletor de registro do Mecanico
        /// </summary>
        /// <param name="empresa">Filtro empresa</param>
        /// <param name="revenda">Filtro revenda</param>
        /// <param name="usuario">Filtro Usuario</param>
        [HttpGet("ObterSelRegistroMecanico/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterSelRegistroMecanico(int empresa,int revenda,int usuario)
        {
            try
            {
                // The three route ints go to the module with no null argument, and the selector
                // the module builds is returned directly.
                return Ok(ofiSolicitacaoModulo.ObterSelRegistroMecanico(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Obter seletor de registro de envios de solicitações XENTRY
        /// </summary>
        [HttpGet("SelRegistroXentryRENNOTIA")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<SelRegistroListaFixaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<SelRegistroListaFixaModel>> SelRegistroXentryRENNOTIA()
        {
            try
            {
                // This action takes no input; the fixed-list selector is built entirely by the
                // module and returned unchanged.
                return Ok(ofiSolicitacaoModulo.SelRegistroXentryRENNOTIA());
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Verificar se está parametrizado para utilizar a integração XENTRY
        /// </summary>
        /// <param name="Empresa"> Empresa seleciona </param>  
        /// <param name="Revenda"> Revenda selecionada </param> 
        [HttpGet("UtilizaIntegracaoXentry/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> UtilizaIntegracaoXentry(int Empresa , int Revenda)
        {
            try
            {                
                // Answers a plain boolean for the company and branch given in the route. If the
                // module throws, the client receives the mapped error reply rather than a false
                // value.
                return Ok(ofiSolicitacaoModulo.UtilizaIntegracaoXentry(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Verificar se está parametrizado para utilizar a integração XENTRY
        /// </summary>
        [HttpPost("UtilizaIntegracaoXentryModelo")]
        [ProducesResponseType(200, Type = typeof(RennotiaUtilizaIntegracaoXentryModeloResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RennotiaUtilizaIntegracaoXentryModeloResponse> UtilizaIntegracaoXentryModelo([FromBody] RennotiaUtilizaIntegracaoXentryModeloRequest request)
        {
            try
            {
                // Asks the same question as UtilizaIntegracaoXentry, but the input is a body
                // request and the answer is a response model instead of a bare bool. The request
                // is passed through untouched.
                return Ok(ofiSolicitacaoModulo.UtilizaIntegracaoXentryModelo(request));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Obter seletor de registro do Mecanico
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<OfiSolicitacaoSelRegistroFiltroModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterSelRegistroMecanicoPaginado")]
        public ActionResult<SQLPaginacaoResultado<OfiSolicitacaoSelRegistroFiltroModel>> ObterSelRegistroMecanicoPaginado(SQLPaginacaoRequest<OfiSolicitacaoSelRegistroFiltroModel, OfiSolicitacaoSelRegistro> pFiltro)
        {
            try
            {
                // This is the paged mechanic selector. Its request carries the filter model and,
                // per its generic arguments, an OfiSolicitacaoSelRegistro as additional data; both
                // go to the module unchanged.
                return Ok(ofiSolicitacaoModulo.ObterSelRegistroMecanicoPaginado(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Vincular item de Peça à Solicitação
        /// </summary>
        [HttpPost]
        [Route("VincularPecaSolicitacao")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> VincularPecaSolicitacao(IEnumerable<OfiSolicitacaoRequestModel> request)
        {
            try
            {
                // The body is a collection, so several links can be sent in one call, and the int
                // the module returns becomes the response body. An empty array is not rejected
                // here; it still reaches the module.
                return Ok(ofiSolicitacaoModulo.VincularPecaSolicitacao(request, null));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Desvincular item de Peça da Solicitação
        /// </summary>
        [HttpPost]
        [Route("DesvincularPecaSolicitacao")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> DesvincularPecaSolicitacao(IEnumerable<OfiSolicitacaoRequestModel> request)
        {
            try
            {
                // Mirrors VincularPecaSolicitacao, with the same request collection and null
                // argument sent to the unlinking method. The module's int is returned unchanged.
                return Ok(ofiSolicitacaoModulo.DesvincularPecaSolicitacao(request, null));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Vincular item de Serviço à Solicitação
        /// </summary>
        [HttpPost]
        [Route("VincularServicoSolicitacao")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> VincularServicoSolicitacao(IEnumerable<OfiSolicitacaoRequestModel> request)
        {
            try
            {
                // Uses the same collection shape as the part-linking calls but goes to the service
                // variant of the module, returning its int.
                return Ok(ofiSolicitacaoModulo.VincularServicoSolicitacao(request, null));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Desvincular item de Serviço da Solicitação
        /// </summary>
        [HttpPost]
        [Route("DesvincularServicoSolicitacao")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> DesvincularServicoSolicitacao(IEnumerable<OfiSolicitacaoRequestModel> request)
        {
            try
            {
                // This is the service counterpart of DesvincularPecaSolicitacao and returns the
                // module's int result.
                return Ok(ofiSolicitacaoModulo.DesvincularServicoSolicitacao(request, null));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Atualizar Mecanico de Peca ou Servico
        /// </summary>
        [HttpPost]
        [Route("AtualizarMecanicoPecaServicoSolicitacao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarMecanicoPecaServicoSolicitacao(OfiSolicitacaoRequestModel request)
        {
            try
            {
                // Unlike the linking endpoints, this takes a single request model rather than a
                // collection. Whatever string the module produces becomes the 200 body.
                return Ok(ofiSolicitacaoModulo.AtualizarMecanicoPecaServicoSolicitacao(request, null));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Método POST de OfiSolicitacao - IncluiSolicitacaoOS
        /// </summary>
        /// Incluir solicitação na OS
        /// <remarks>
        /// 
        /// parametro-------------------------Tipo      -------------obrigatorio
        /// 
        /// -----------------------------------------------------------------------------
        /// 
        ///  
        /// Empresa-----------------------------int       -------------sim
        ///
        ///
        /// Revenda-----------------------------int       -------------sim
        ///
        ///
        /// NroOS-------------------------------int       -------------sim
        ///
        ///
        /// Reclamacao--------------------------string    -------------sim
        ///
        ///
        /// CodigoTipoSolicitacao---------------string    -------------sim
        ///
        ///
        /// NumeroVeiculo-----------------------string    -------------não
        /// ----------------------------------------------------------------------------
        ///
        /// </remarks>
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost]
        [Route("IncluiSolicitacaoOS")]
        [ProducesResponseType(200,Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> IncluiSolicitacaoOS([FromBody] OfiSolicitacaoModel parametros)
        {
            try
            {
                // The module's int result is kept in a local so that the same value can be logged
                // and then returned.
                int listaPecaServico = ofiSolicitacaoModulo.IncluiSolicitacaoOS(parametros);
                // Logs the display URL, the serialized request model and the result as text, with
                // the fixed arguments "" and "log". It runs only after the module call has
                // returned, so the logged result is the value about to be sent to the client.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), listaPecaServico.ToString(), "" , "log", false);
                return Ok(listaPecaServico);
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The failure branch logs the same URL and serialized request, with
                // result.ToString() as the outcome text, before replying. IncluiSolicitacaoOS is
                // the only action in this controller that writes request logs, and it does so in
                // both branches.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), result.ToString(), "", "log", false);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }
        /// <summary>
        /// Cancelamento de solicitações
        /// </summary>
        [HttpPost]
        [Route("Cancelar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult CancelarSolicitacao(OfiSolicitacaoCancelamentoModel request)
        {
            try
            {
                // A new CacContatoModulo and PecItemEstoqueModulo are created for each call and
                // passed along with null. The success path here always returns 200, so the 208
                // confirmation listed above can arise only from the status chosen by the catch
                // mapping.
                atendimentoOficinaModulo.CancelarSolicitacao(request, null, new CacContatoModulo(), new PecItemEstoqueModulo());
                return Ok("Solicitação cancelada com sucesso");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }
        /// <summary>
        /// Exclusão de solicitações
        /// </summary>
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost]
        [Route("Excluir")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirSolicitacao(OfiSolicitacaoCancelamentoModel request)
        {
            try
            {
                // Uses the same argument shape as CancelarSolicitacao, with new helper modules per
                // call, but calls a different module method. Only this method, the message text
                // and the MethodGroup attribute set the two endpoints apart.
                atendimentoOficinaModulo.ExcluirSolicitacao(request, null, new CacContatoModulo(), new PecItemEstoqueModulo());
                return Ok("Solicitação excluída com sucesso");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Excluir serviço de item de uma solicitacao
        /// </summary>
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost("ExcluirServico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirServico(ManutencaoAtendimentoServicosItem servico)
        {
            try
            {
                // The service item model goes to the module with null. No helper modules are
                // passed, unlike the request-level cancel and delete actions above.
                atendimentoOficinaModulo.ExcluirServico(servico, null);
                return Ok("Serviço excluído com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Excluir item de solicitacão
        /// </summary>
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost]
        [Route("ExcluirPeca")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirPeca(SelPecaPaiInsereNaSelecaoModel request, bool verificaSelecao)
        {
            try
            {
                // verificaSelecao is a simple type that is not in the route, so [ApiController]
                // binds it from the query string, and it is false when omitted. The part model is
                // bound from the body.
                atendimentoOficinaModulo.ExcluirPeca(request, verificaSelecao, null);
                return Ok("Peça excluída com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Alterar a seção da solicitação
        /// </summary>
        [HttpPost]
        [Route("AlterarSecao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarSecao(OfiSolicitacaoSecaoModel request)
        {
            try
            {
                // The section change returns a fixed message; nothing is taken from the module
                // call itself.
                atendimentoOficinaModulo.AlterarSecao(request, null);
                return Ok("Seção alterada com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Alterar o tipo de serviço da solicitacão
        /// </summary>
        [HttpPost]
        [Route("AlterarTipoServico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarTipoServico(OfiSolicitacaoTipoServicoModel request)
        {
            try
            {
                // As with the other actions that list a 208, this response can only come through
                // the catch mapping, because the success path always returns 200 with the fixed
                // text.
                atendimentoOficinaModulo.AlterarTipoServico(request, null);
                return Ok("Tipo do serviço alterado com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }

        }

        /// <summary>
        /// Obter o codigo da política de preço das peças
        /// </summary>
        [HttpPost]
        [Route("ObterPoliticaPrecoPeca")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> ObterPoliticaPrecoPeca(OfiSolicitacaoPadraoModel request)
        {
            try
            {
                // Only Empresa, Revenda, Contato and NroSolicitacao are read from the body, and
                // null is added as the last argument. The int policy code the module returns is
                // the response body.
                return Ok(ofiSolicitacaoModulo.ObterPoliticaPrecoPeca(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, null));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Alterar a política de preço de peças
        /// </summary>
        [HttpPost]
        [Route("AlterarPoliticaPrecoPeca")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarPoliticaPrecoPeca(OfiSolicitacaoPoliticaPrecoModel request)
        {
            try
            {
                // The parts policy change receives a new PecParametroModulo, while the service
                // variant below receives a PecKitModulo; each helper is built per call.
                atendimentoOficinaModulo.AlterarPoliticaPrecoPeca(request, null, new PecParametroModulo());
                return Ok("Política de preço de peças alterada com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Alterar a política de preço de serviços
        /// </summary>
        [HttpPost]
        [Route("AlterarPoliticaPrecoServico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarPoliticaPrecoServico(OfiSolicitacaoPoliticaPrecoModel request)
        {
            try
            {
                // Takes the same request type as the parts variant, but the helper passed in is a
                // new PecKitModulo.
                atendimentoOficinaModulo.AlterarPoliticaPrecoServico(request, null, new PecKitModulo());
                return Ok("Política de preço de serviços alterada com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Criar solicitações que não debitam
        /// </summary>
        [HttpPost]
        [Route("CriarSolicitacaoLivreDeDebito")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> CriarSolicitacaoLivreDeDebito(OfiSolicitacaoPadraoModel request)
        {
            try
            {
                // The int the module returns is the response body. As with the other
                // atendimentoOficinaModulo calls, null goes in as the second argument.
                return Ok(atendimentoOficinaModulo.CriarSolicitacaoLivreDeDebito(request, null));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Obter a janela de lançamentos rejeitados
        /// </summary>
        [HttpPost]
        [Route("SelRegistroObterLancamentoRejeitados")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroObterLancamentoRejeitados(OfiSolicitacaoPadraoModel request)
        {
            try
            {
                // Takes the same model type as the policy lookup but passes it whole to
                // ObterLancamentosRejeitados, returning the selector that method builds.
                return Ok(ofiSolicitacaoModulo.ObterLancamentosRejeitados(request));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// inserir Lançamento rejeitado
        /// </summary>
        [HttpPost]
        [Route("InserirLancamentoRejeitados")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirLancamentoRejeitados(OfiSolicitacaoItensRejeitadosModel request)
        {
            try
            {
                // Inserts through atendimentoOficinaModulo. GravaItensRejeitados further down is a
                // separate path through ItensRejeitadosModulo, with a different request type.
                atendimentoOficinaModulo.InserirLancamentosRejeitados(request, null);
                return Ok("Itens inseridos com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Atualizar revisão rápida
        /// </summary>
        [HttpPost]
        [Route("AtualizarRevisaoExpressa")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarRevisaoExpressa(OfiSolicitacaoPadraoModel request)
        {
            try
            {
                // The module's string is returned directly, so the success text comes from the
                // module rather than from this controller.
                return Ok(atendimentoOficinaModulo.AtualizarRevisaoExpressa(request, null));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Atualizar informações adicionais
        /// </summary>
        [HttpPost]
        [Route("AtualizarInformacoesAdicionais")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarInfomacoesAdicionais(OfiSolicitacaoInformacoesAdicionaisModel request)
        {
            try
            {
                // This update and the next two share one shape: a body model and null go to an
                // ofiSolicitacaoModulo method, and a fixed message is returned.
                ofiSolicitacaoModulo.AtualizarInformacoesAdicionais(request, null);
                return Ok("Informações adicionais atualizadas com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Atualizar observacao
        /// </summary>
        [HttpPost]
        [Route("AtualizarObservacao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarObservacao(OfiSolicitacaoObservacaoModel request)
        {
            try
            {
                // The observation update reports its outcome only as success or an exception; no
                // value from the module is used.
                ofiSolicitacaoModulo.AtualizarObservacao(request, null);
                return Ok("Observação atualizada com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Atualizar descrição detalhada
        /// </summary>
        [HttpPost]
        [Route("AtualizarDescricaoDetalhada")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarDescricaoDetalhada(OfiSolicitacaoDetalhadaModel request)
        {
            try
            {
                // The detailed-description update follows the same shape as the two updates above,
                // with its own request model and message.
                ofiSolicitacaoModulo.AtualizarDescricaoDetalhada(request, null);
                return Ok("Descrição detalhada atualizada com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Obter lista de solicitações do cliente com cores
        /// </summary>
        [HttpGet("ObterListaSolicitacoes/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(List<OfiSolicitacaoComCoresResultModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiSolicitacaoComCoresResultModel>> ObterListaSolicitacoes(int empresa, int revenda, int contato, int? codigoOrigem = default)
        {
            try
            {
                // Makes the same module call as the three-segment RetornarListaSolicitacoes, but
                // with true as the last argument. codigoOrigem defaults to null and is read from
                // the query string.
                var lista = ofiSolicitacaoModulo.ObterListaOfiSolicitacao(empresa, revenda, contato, null, true);
                // As in the nroOs-based listing, the list passes through
                // RetornaCoresTabelaSolicitacao before being returned.
                return Ok(ofiSolicitacaoModulo.RetornaCoresTabelaSolicitacao(lista, codigoOrigem));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// The request is bound explicitly from the body. Success answers an empty 200, since Ok()
        /// is called without a value.
        /// </summary>
        [HttpPost("GravaItensRejeitados")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GravaItensRejeitados([FromBody] GravarItensRejeitadosRequest request)
        {
            try
            {
                // ItensRejeitadosModulo is referenced by its fully qualified name and created
                // inline for each call, so nothing from it is kept in a field.
                new MelveLin.Application.Oficina.Modulo.ItensRejeitados.ItensRejeitadosModulo().GravaItensRejeitados(request);
                return Ok();
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        ///<summary>
        ///Cancelamento de requisição
        ///</summary>
        ///<returns>Situação da solicitação retornada em uma lista e mensagem de sucesso caso a rotina seja executada</returns>
        [HttpPost("CancelarAbaRequisicao")]
        [ProducesResponseType(200, Type = typeof(RetornoCancelamentoRequisicao))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoCancelamentoRequisicao> CancelarSolicitacaoRequisicao(OfiSolicitacaoCancelamentoRequisicao request)
        {
            try
            {
                // The request goes to the module followed by three nulls, and the
                // RetornoCancelamentoRequisicao it builds is returned. The documented 208 can only
                // reach the client through the catch mapping.
                return Ok(atendimentoOficinaModulo.CancelarSolicitacaoRequisicao(request, null, null, null));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Obter Serviço das Solicitações (Peças e Serviços)
        /// </summary>
        ///
        /// <returns>
        /// 
        /// {
        ///   "origemAgendamento":"string",
        ///   "codigoTipoServico":0,
        ///   "tipoServico":"string"                  
        /// }
        /// 
        /// {"origemAgendamento"    : nome origem de agendamento }
        /// {"codigoTipoServico"    : codigo do tipo de serviço }
        /// {"tipoServico"          : descrição do tipo de serviço } 
        /// 
        /// </returns>
        [HttpPost]
        [Route("ObterTipoServicoSolicitacao")]
        [ProducesResponseType(200, Type = typeof(OfiSolicitacaoResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiSolicitacaoResponse> ObterTipoServicoSolicitacao(OfiSolicitacaoPadraoModel request)
        {
            try
            {
                // Four fields are unpacked from the body and null is passed last. The module
                // builds the OfiSolicitacaoResponse whose fields are described in the returns
                // block above.
                return Ok(ofiSolicitacaoModulo.ObterTipoServicoSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao,null));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Obter seletor de registro de seção
        /// </summary>
        /// <returns>Seletor de registro</returns>
        [HttpPost]
        [Route("SelRegistroSecao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSecao(OfiSecaoSelRegistro request)
        {
            try
            {
                // The section selector request goes to the module whole, and the SelRegistro it
                // returns becomes the response body.
                return Ok(ofiSolicitacaoModulo.SelRegistroSecao(request));
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

    }
}
