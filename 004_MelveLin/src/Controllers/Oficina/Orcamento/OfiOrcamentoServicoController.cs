/*
 * Routes HTTP requests under Oficina/Orcamento to module objects for budgets, approvals,
 * discounts, Xentry and pending parts, with one module call per action. Most actions share one
 * shape: call the module, wrap the result in Ok, and on any exception hand it to
 * ExceptionManager.RetornaMensagemDeErro, then answer with that result's StatusCode, or 500 when
 * it is null, and its Value. Many actions also write a request log through
 * CNPUtils.GravaLogRequest. The log holds the display URL, an input summary and either the
 * serialized result or the exception message. ObterSolicitacoes and the untyped
 * ObterItensSemOrcamento have no try/catch. The module fields are instance fields, and ASP.NET
 * Core builds a controller per request by default, so no module state carries from one request to
 * the next through them.
 */
using MelveLin.Application.Fabrica.RENNOTIA.Modulos;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Orcamento
{
    /// <summary>
    /// [ApiController] binds complex parameters from the JSON body and simple ones from the route
    /// or the query string. It answers 400 before the action runs when a value fails to bind.
    /// Example: contato 3000000000 exceeds int.MaxValue 2147483647, so it fails on routes that
    /// declare contato as int, such as ObterSolicitacoes or ControlaCamposOrcamento, but binds on
    /// those that declare it long, such as RetornaOrcamentosExistentes.
    /// </summary>
    [Route("Oficina/Orcamento")]
    [ApiController]
    public class OfiOrcamentoServicoController : MelveLinControllerBase<OfiOrcamentoServicoController>
    {
        /// <summary>
        /// Main module, used by most actions below. It is the Application-layer
        /// OfiOrcamentoServico, a different class from
        /// MelveLin.Oficina.Orcamento.OfiOrcamentoServico used in ObterSolicitacoes, so calls move
        /// between them only by changing the full name. Unlike the other fields it is not readonly.
        /// </summary>
        private MelveLin.Application.Oficina.Modulo.OfiOrcamentoServico modulo = new MelveLin.Application.Oficina.Modulo.OfiOrcamentoServico();
        /// <summary>
        /// Used only by SelecionaPecaPendente and AtualizaOfiPecaPendenteOrcamento at the end of
        /// the controller.
        /// </summary>
        private readonly OfiPecaPendenteModulo moduloPecaPendente = new OfiPecaPendenteModulo();
        /// <summary>
        /// Serves the pending-part search, the observation change and the four item return or
        /// inclusion actions. Those actions also pass freshly built helper modules into it on each
        /// call.
        /// </summary>
        private readonly OfiOrcamentoModulo moduloOrcamento = new OfiOrcamentoModulo();
        /// <summary>
        /// Used by AtualizaGradeXentry and PortalXEntry, which both pass a literal 1 as the third
        /// argument.
        /// </summary>
        private readonly RennotiaProcessoXentryModulo moduloXentry = new RennotiaProcessoXentryModulo();
        /// <summary>
        /// A second Xentry-named field of another type, IntegracaoXentryModulo, used only by
        /// EnviaXEntry and ReenviaXEntry; the two fields are not interchangeable.
        /// </summary>
        private readonly IntegracaoXentryModulo rennotiaModuloXEntry = new IntegracaoXentryModulo();

        /// <summary>
        /// TipoServicoOS and NumeroSolicitacao are not in the route template, so they bind from the
        /// query string and default to "" and 0 when omitted. The action returns the model type
        /// itself, not an ActionResult, so a success is always 200 and any exception leaves the
        /// action unhandled for the pipeline to answer.
        /// </summary>
        [Route("ObterSolicitacoes/{Empresa}/{Revenda}/{Contato}")]
        [HttpGet]
        public RetornoOficinaSolicitacaoModels ObterSolicitacoes(int Empresa, int Revenda, int Contato, string TipoServicoOS = "", int NumeroSolicitacao = 0)
        {
            // A new instance is built for each call instead of using the modulo field, so nothing
            // from this object outlives the request.
            return new MelveLin.Oficina.Orcamento.OfiOrcamentoServico().ObterSolicitacoes(Empresa, Revenda, Contato, TipoServicoOS, NumeroSolicitacao);
        }

        /// <summary>
        /// All five values come from route segments, tipoServico as a free string and usuario as an
        /// int. The answer is a bare bool in the body.
        /// </summary>
        [HttpGet]
        [Route("HabilitaOrcamentoComplementar/{empresa}/{revenda}/{contato}/{tipoServico}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> HabilitaOrcamentoComplementar(int empresa, int revenda, int contato, string tipoServico, int usuario)
        {
            try
            {
                var retorno = modulo.HabilitaOrcamentoComplementar(empresa, revenda, contato, tipoServico, usuario);

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                // RetornaMensagemDeErro maps the exception to a result whose StatusCode is
                // nullable. A null code falls back to 500, so an exception the manager gives no
                // code still ends as a server error. Every try path here returns Ok, so the 208
                // and 412 codes declared on other actions can only arise through this mapping; the
                // same catch pattern repeats in the actions below.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// POST whose SelRegistroOrcamentoComplemento filter is read from the JSON body; the
        /// SelRegistro built by the module is returned as is.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroOrcamentoComplementar")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOrcamentoComplementar(SelRegistroOrcamentoComplemento pFiltro)
        {
            try
            {
                var retorno = modulo.SelRegistroOrcamentoComplementar(pFiltro);

                // If the module returns null, the default output formatters write Ok(null) as 204
                // No Content rather than 200 with a null body; this holds for every Ok with an
                // object result in this controller.
                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Same shape as SelRegistroOrcamentoComplementar, but takes a SelRegistroSolicitacoes
        /// filter and calls the module's solicitation variant.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroSolicitacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSolicitacao(SelRegistroSolicitacoes pFiltro)
        {
            try
            {
                var retorno = modulo.SelRegistroSolicitacao(pFiltro);

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Verifica se o cliente possui o último orçamento em aberto
        /// </summary>
        [HttpGet]
        [Route("RetornaOrcamentosExistentes/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(List<RetornaOrcamentosExistentes>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornaOrcamentosExistentes>> RetornaOrcamentosExistentes(int empresa, int revenda, long contato)
        {
            try
            {
                // contato is long on this route, so values above int.MaxValue bind here that would
                // get 400 on the int routes. An empty list is still answered with 200.
                var retorno = modulo.RetornaOrcamentosExistentes(empresa, revenda, contato);

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }

        /// <summary>
        /// Altera o aprovado de todas as peças do orçamento
        /// </summary>
        [HttpPost]
        [Route("ModificaAprovadoPecaOrcamento")]
        [ProducesResponseType(200, Type = typeof(PecasOrcamentoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecasOrcamentoModel> ModificaAprovadoPecaOrcamento(PecasOrcamentoModel request)
        {

            try
            {
                // The whole PecasOrcamentoModel comes from the body, and the module's returned
                // model, not the request, is sent back to the caller.
                var retorno = modulo.ModificaAprovadoPecaOrcamento(request);

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }

        /// <summary>
        /// Altera o aprovado do serviço
        /// </summary>
        [HttpPost]
        [Route("ModificaAprovadoServicoOrcamento")]
        [ProducesResponseType(200, Type = typeof(ServicosOrcamentoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ServicosOrcamentoModel> ModificaAprovadoServicoOrcamento(ServicosOrcamentoModel request)
        {
            try
            {
                // Mirrors ModificaAprovadoPecaOrcamento for a single ServicosOrcamentoModel; the
                // module's returned model is what the client sees.
                var retorno = modulo.ModificaAprovadoServicoOrcamento(request);

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The list of budgets comes from the body and empresa and revenda from the route.
        /// solicitacao is an optional query value: when omitted the module gets null, which differs
        /// from sending solicitacao=0.
        /// </summary>
        [HttpPost]
        [Route("ItensOrcamentoOrganizado/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ItensOrcamentoOrganizado>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ItensOrcamentoOrganizado>> ItensOrcamentoOrganizado(List<OfiOrcamentoModel> request, int empresa, int revenda, int? solicitacao = null)
        {
            try
            {
                var retorno = modulo.ItensOrcamentoOrganizado(request, empresa, revenda, solicitacao);

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The body type is ObterItensSemOrcamentoResponseModel, the same type the
        /// ObterItensSemOrcamento routes return. contato is int here, while those routes take it as
        /// long.
        /// </summary>
        [HttpPost]
        [Route("ItensSemOrcamentoOrganizado/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(List<ItensOrcamentoOrganizado>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ItensOrcamentoOrganizado>> ItensSemOrcamentoOrganizado(ObterItensSemOrcamentoResponseModel requestSemOrcamento, int empresa, int revenda, int contato, int? solicitacao = null)
        {
            try
            {
                var retorno = modulo.ItensSemOrcamentoOrganizado(requestSemOrcamento, empresa, revenda, contato, solicitacao);

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// GET with four route values, nroSolicitacao included; the module's
        /// OfiSolicitacaoResultModel is returned unchanged.
        /// </summary>
        [HttpGet]
        [Route("AtualizaAtendimento/{empresa}/{revenda}/{contato}/{nroSolicitacao}")]
        [ProducesResponseType(200, Type = typeof(OfiSolicitacaoResultModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiSolicitacaoResultModel> AtualizaAtendimento(int empresa, int revenda, long contato, int nroSolicitacao)
        {
            try
            {
                var retorno = modulo.AtualizaAtendimento(empresa, revenda, contato, nroSolicitacao);

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }

        /// <summary>
        /// Although this is a POST, every parameter is in the route template, so no request body is
        /// bound or needed.
        /// </summary>
        [HttpPost]
        [Route("ControlaCamposOrcamento/{empresa}/{revenda}/{contato}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(RetornaControleCampos))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaControleCampos> ControlaCamposOrcamento(int empresa, int revenda, int contato, int usuario)
        {
            try
            {
                var retorno = modulo.ControlaCamposOrcamento(empresa, revenda, contato, usuario);

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }


        }

        /// <summary>
        /// The request comes from the body and the module's decimal is written as a bare JSON
        /// number.
        /// </summary>
        [HttpPost]
        [Route("Rentabilidade")]
        [ProducesResponseType(200, Type = typeof(decimal))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<decimal> Rentabilidade(RentabilidadeRequest request)
        {
            try
            {
                var retorno = modulo.Rentabilidade(request);

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Returns the non-generic ActionResult so that one action can answer either a file or the
        /// status result from the catch.
        /// </summary>
        [HttpPost]
        [Route("GeraArqOrcamentoOfi")]
        [ProducesResponseType(200, Type = typeof(FileContentResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GeraArqOrcamentoOfi(ImprimeOrcamentoModel request)
        {
            try
            {
                var retorno = modulo.GeraArqOrcamentoOfi(request);
                // The content type is fixed to application/pdf whatever the module put in Arquivo,
                // and passing NomeArquivo makes the response a download under that name. The file
                // is written after the action returns, so a failure while sending it is not caught
                // here.
                return File(retorno.Arquivo, "application/pdf", retorno.NomeArquivo);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("CarregaImpOrcamento")]
        [ProducesResponseType(200, Type = typeof(CarregaImpOrcamentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CarregaImpOrcamentoModel> CarregaImpOrcamento(ParametrosImpOrcamentoModel request)
        {
            try
            {
                // The module call sits inside Ok, so an exception is thrown before any result
                // exists and the catch handles it.
                return Ok(modulo.CarregaImpOrcamento(request));
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpGet]
        [Route("ObterDadosOrcamento/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(List<OfiOrcamentoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiOrcamentoModel>> ObterDadosOrcamento(int Empresa, int Revenda, long Contato, bool usaMelveLinOrcamento = false)
        {
            try
            {
                // usaMelveLinOrcamento defaults to false when the query string omits it, and the
                // same default applies on every route that takes it.
                var retorno = modulo.ObterDadosOrcamento(Empresa, Revenda, Contato, usaMelveLinOrcamento);
                // GetDisplayUrl includes scheme, host, path and query string, so the logged URL
                // shows usaMelveLinOrcamento when the client sent it. Serialization and logging
                // run inside the try, so an exception there is answered through the catch even
                // though the module call finished.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The error log keeps only e.Message, without the stack trace; the response still
                // comes from the mapped result.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The request body is the budget to save, and usaMelveLinOrcamento stays a query value.
        /// The int sent back is the module's return value.
        /// </summary>
        [HttpPost]
        [Route("GravarOrcamento")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> GravarOrcamento(GravarOrcamentoRequestModel parametros, bool usaMelveLinOrcamento = false)
        {
            try
            {
                var id = modulo.GravarOrcamento(parametros, usaMelveLinOrcamento);
                // The whole request body is serialized into the log next to the returned id, so
                // the log grows with the size of the budget sent.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(id));
                return Ok(id);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// This route and the next three differ only in the TipoServicoOficinaEnum value passed:
        /// Externa, Revisao, Interna and Garantia. A change to one usually has to be made in all
        /// four.
        /// </summary>
        [HttpGet]
        [Route("ObterItensSemOrcamentoExterna/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(ObterItensSemOrcamentoResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterItensSemOrcamentoResponseModel> ObterItensSemOrcamentoExterna(int Empresa, int Revenda, long Contato, bool usaMelveLinOrcamento = false)
        {
            try
            {
                // Each typed route returns one ObterItensSemOrcamentoResponseModel for its service
                // type.
                var retorno = modulo.ObterItensSemOrcamento(Empresa, Revenda, Contato, Utils.Enums.TipoServicoOficinaEnum.Externa, usaMelveLinOrcamento);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpGet]
        [Route("ObterItensSemOrcamentoRevisao/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(ObterItensSemOrcamentoResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterItensSemOrcamentoResponseModel> ObterItensSemOrcamentoRevisao(int Empresa, int Revenda, long Contato, bool usaMelveLinOrcamento = false)
        {
            try
            {
                // Same call as the Externa route with TipoServicoOficinaEnum.Revisao; logging and
                // error handling are identical.
                var retorno = modulo.ObterItensSemOrcamento(Empresa, Revenda, Contato, Utils.Enums.TipoServicoOficinaEnum.Revisao, usaMelveLinOrcamento);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpGet]
        [Route("ObterItensSemOrcamentoInterna/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(ObterItensSemOrcamentoResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterItensSemOrcamentoResponseModel> ObterItensSemOrcamentoInterna(int Empresa, int Revenda, long Contato, bool usaMelveLinOrcamento = false)
        {
            try
            {
                // Same call with TipoServicoOficinaEnum.Interna.
                var retorno = modulo.ObterItensSemOrcamento(Empresa, Revenda, Contato, Utils.Enums.TipoServicoOficinaEnum.Interna, usaMelveLinOrcamento);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpGet]
        [Route("ObterItensSemOrcamentoGarantia/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(ObterItensSemOrcamentoResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterItensSemOrcamentoResponseModel> ObterItensSemOrcamentoGarantia(int Empresa, int Revenda, long Contato, bool usaMelveLinOrcamento = false)
        {
            try
            {
                // Same call with TipoServicoOficinaEnum.Garantia.
                var retorno = modulo.ObterItensSemOrcamento(Empresa, Revenda, Contato, Utils.Enums.TipoServicoOficinaEnum.Garantia, usaMelveLinOrcamento);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Calls the module overload that takes no service type and returns a list, where each
        /// typed route above returns one model. No request log is written on this route.
        /// </summary>
        [HttpGetBeltaro("ObterItensSemOrcamento/{Empresa}/{Revenda}/{Contato}", new int[] { 500, 503 })]
        public ActionResult<List<ObterItensSemOrcamentoResponseModel>> ObterItensSemOrcamento(int Empresa, int Revenda, long Contato, bool usaMelveLinOrcamento = false)
        {
            // This action has no try/catch, unlike its typed siblings. Error handling rests on the
            // HttpGetBeltaro attribute and the pipeline. The list returned by the module is
            // wrapped into ActionResult by implicit conversion.
            return modulo.ObterItensSemOrcamento(Empresa, Revenda, Contato, usaMelveLinOrcamento);
        }

        /// <summary>
        /// Parameters come from the body and usaMelveLinOrcamento from the query string. The result
        /// has the same type as the items-without-budget routes.
        /// </summary>
        [HttpPost]
        [Route("SimularDesconto")]
        [ProducesResponseType(200, Type = typeof(ObterItensSemOrcamentoResponseModel))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterItensSemOrcamentoResponseModel> SimularDesconto(SimularDescontoRequestModel parametros, bool usaMelveLinOrcamento = false)
        {
            try
            {
                // This route always passes null as the module's second argument.
                var desconto = modulo.SimularDesconto(parametros, null, usaMelveLinOrcamento);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(desconto));
                return Ok(desconto);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The module call returns nothing, so success is reported as Ok(true) whenever no
        /// exception is thrown. The log records the literal "True" instead of a serialized result.
        /// </summary>
        [HttpPost]
        [Route("AplicaDescontoPeca")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> AplicaDescontoPeca(AplicarDescontoPecaModel parametros)
        {
            try
            {
                modulo.AplicarDescontoPeca(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), "True");
                return Ok(true);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Same pattern as AplicaDescontoPeca, for services through AplicarDescontoServico.
        /// </summary>
        [HttpPost]
        [Route("AplicaDescontoServico")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> AplicaDescontoServico(AplicarDescontoServicoModel parametros)
        {
            try
            {
                modulo.AplicarDescontoServico(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), "True");
                return Ok(true);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The route is AplicaDescontoGeral while the method is AplicaDescontos. Unlike the two
        /// discount actions above, it writes no request log.
        /// </summary>
        [HttpPost]
        [Route("AplicaDescontoGeral")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> AplicaDescontos(AplicaDescontosModel request)
        {
            try
            {
                modulo.AplicaDescontos(request);
                return Ok(true);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("EnviarOrcamentoAprovacao")]
        [ProducesResponseType(200, Type = typeof(EnviarOrcamentoAprovacaoResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(208, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<EnviarOrcamentoAprovacaoResponseModel> EnviarOrcamentoAprovacao(EnviarOrcamentoAprovacaoRequestModel parametros, bool usaMelveLinOrcamento = false)
        {
            try
            {
                // The module's response model is both logged and returned; usaMelveLinOrcamento
                // defaults to false as on the other routes.
                var retorno = modulo.EnviarOrcamentoAprovacao(parametros, usaMelveLinOrcamento);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(retorno));
                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Keyed by NroOrcamento instead of contato, so this lookup targets one budget number
        /// directly.
        /// </summary>
        [HttpGet]
        [Route("ConsultarOrcamentoAprovacao/{Empresa}/{Revenda}/{NroOrcamento}")]
        [ProducesResponseType(200, Type = typeof(ConsultarOrcamentoAprovacaoResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultarOrcamentoAprovacaoResponseModel> ConsultarOrcamentoAprovacao(int Empresa, int Revenda, int NroOrcamento)
        {
            try
            {
                var retorno = modulo.ConsultarOrcamentoAprovacao(Empresa, Revenda, NroOrcamento);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / NroOrcamento: {NroOrcamento}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / NroOrcamento: {NroOrcamento}", e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The generic type names ConsultarOrcamentoAprovacaoResponseModel, but Ok returns an
        /// untyped OkObjectResult, so the body is the bool, as the ProducesResponseType attribute
        /// states.
        /// </summary>
        [HttpGet]
        [Route("ConsultaOrcamentoNaoAprovado/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultarOrcamentoAprovacaoResponseModel> ConsultaOrcamentoNaoAprovado(int Empresa, int Revenda, long Contato)
        {
            try
            {
                var possuiOrcamentoNaoAprovado = modulo.ConsultaOrcamentoNaoAprovado(Empresa, Revenda, Contato);
                // The log writes the bool as "True" or "False", the same text as bool.ToString.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", possuiOrcamentoNaoAprovado ? "True" : "False");
                return Ok(possuiOrcamentoNaoAprovado);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}", e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// A POST with no body: empresa, revenda, contato and nroOrcamento all come from the query
        /// string. A missing value binds as 0 without a 400. Example: ?empresa=1&amp;revenda=2
        /// calls the module with contato 0 and nroOrcamento 0.
        /// </summary>
        [HttpPost]
        [Route("ComprometeItensOrcamento")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(208, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ComprometeItensOrcamento(int empresa, int revenda, long contato, int nroOrcamento)
        {
            try
            {
                // The fifth argument is always null from this route, and the string from the
                // module is returned as the body.
                var menssagem = modulo.ComprometeItensOrcamento(empresa, revenda, contato, nroOrcamento, null);
                return Ok(menssagem);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Retorna os orçamentos em aberto do cliente
        /// </summary>
        [HttpGet]
        [Route("ConsultaOrcamentosAbertosCliente/{empresa}/{revenda}/{contato}/{idCliente}")]
        [ProducesResponseType(200, Type = typeof(List<OfiOrcamentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiOrcamentoModel>> ConsultaOrcamentosAbertosCliente(int empresa, int revenda, long contato, int idCliente)
        {
            try
            {
                // The route name differs from the module method, ObterOrcamentosAbertosCliente;
                // idCliente is an int route segment.
                var retorno = modulo.ObterOrcamentosAbertosCliente(empresa, revenda, contato, idCliente);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {empresa} / Revenda: {revenda} / Contato: {contato} / idCliente: {idCliente}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Unlike the other actions, the error log serializes the mapped result with its
                // status code and value, not e.Message.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {empresa} / Revenda: {revenda} / Contato: {contato} / idCliente: {idCliente}", JsonConvert.SerializeObject(result));
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("GravaAprovacaoClienteTotal")]
        [ProducesResponseType(200, Type = typeof(ClienteAprovaResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(208, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ClienteAprovaResponseModel> GravaAprovacaoClienteTotal(ClienteAprovaOrcamentoModel parametros, bool usaMelveLinOrcamento = false)
        {
            try
            {
                // GravaAprovacaoClienteTotal, GravaAprovacaoClienteParcial and
                // GravaAprovacaoClienteReprovada share one module method and differ only in the
                // char passed: 'A' here, 'P' and 'R' below.
                var orcamento = modulo.GravaAprovacaoCliente(parametros, 'A', usaMelveLinOrcamento);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(orcamento));
                return Ok(orcamento);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("GravaAprovacaoClienteParcial")]
        [ProducesResponseType(200, Type = typeof(ClienteAprovaResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(208, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ClienteAprovaResponseModel> GravaAprovacaoClienteParcial(ClienteAprovaOrcamentoModel parametros, bool usaMelveLinOrcamento = false)
        {
            try
            {
                // Parcial route: same body and flag as the total route, with 'P' as the char.
                var orcamento = modulo.GravaAprovacaoCliente(parametros, 'P', usaMelveLinOrcamento);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(orcamento));
                return Ok(orcamento);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("GravaAprovacaoClienteReprovada")]
        [ProducesResponseType(200, Type = typeof(ClienteAprovaResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(208, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ClienteAprovaResponseModel> GravaAprovacaoClienteReprovada(ClienteAprovaOrcamentoModel parametros, bool usaMelveLinOrcamento = false)
        {
            try
            {
                // Reprovada route: the char passed is 'R'; everything else matches the other two
                // approval routes.
                var orcamento = modulo.GravaAprovacaoCliente(parametros, 'R', usaMelveLinOrcamento);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(orcamento));
                return Ok(orcamento);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), e.Message);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The route is ObterFormasPagamento while the action is BuscaFormaPagamento, and the
        /// orcamento route segment is an int budget number.
        /// </summary>
        [HttpGet]
        [Route("ObterFormasPagamento/{empresa}/{revenda}/{orcamento}")]
        [ProducesResponseType(200, Type = typeof(BuscaFormaPagamentoResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscaFormaPagamentoResponseModel> BuscaFormaPagamento(int empresa, int revenda, int orcamento)
        {
            try
            {
                var formaPagamento = modulo.BuscaFormaPagamento(empresa, revenda, orcamento);

                return Ok(formaPagamento);
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }

        /// <summary>
        /// Método usado para atualizar a forma de pagamento do xentry na grade do orçamento
        /// </summary>
        [HttpPost]
        [Route("AtualizaGradeXentry/{empresa}/{revenda}/{contato}/{nroOrcamento}")]
        [ProducesResponseType(200, Type = typeof(RetornoXEntry))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoXEntry> AtualizaGradeXentry(int empresa, int revenda, long contato, int nroOrcamento)
        {
            try
            {
                // A POST whose values all come from the route; contato is forwarded in the fourth
                // argument slot after the fixed 1.
                return Ok(moduloXentry.AtualizaGradeXentry(empresa, revenda, 1, contato, nroOrcamento));
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpGet]
        [Route("PortalXEntry/{empresa}/{revenda}/{nroOrcamento}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PortalXEntry(int empresa, int revenda, int nroOrcamento)
        {
            try
            {
                // Passes the same fixed 1 as AtualizaGradeXentry, but null where that action
                // passes contato, and returns the module's string.
                return Ok(moduloXentry.PortalXEntry(empresa, revenda, 1, null, nroOrcamento));
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("EnviaXEntry")]
        [ProducesResponseType(200, Type = typeof(RetornoXEntry))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoXEntry> EnviaXEntry(ReenviaXEntryRequest request)
        {
            try
            {
                // Uses rennotiaModuloXEntry, not moduloXentry, and takes a ReenviaXEntryRequest
                // even for the first send.
                return Ok(rennotiaModuloXEntry.EnviaXEntry(request));
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("ReenviaXEntry")]
        [ProducesResponseType(200, Type = typeof(RetornoXEntry))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoXEntry> ReenviaXEntry(ReenviaXEntryRequest request)
        {
            try
            {
                // Same request type and module as EnviaXEntry; only the module method differs.
                return Ok(rennotiaModuloXEntry.ReenviaXEntry(request));
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("ProcuraPecasPendentes")]
        [ProducesResponseType(200, Type = typeof(List<PecasPendentesOrcamentoRetornoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecasPendentesOrcamentoRetornoModel>> ProcurarPecasPendentesOrcamento(ProcurarPecasPendentesOrcamentoRequest request)
        {
            try
            {
                // The search filter comes from the body, and the list of pending parts is returned
                // as the module builds it.
                return Ok(moduloOrcamento.ProcurarPecasPendentesOrcamento(request));
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("AlteraObservacao")]
        [ProducesResponseType(200, Type = typeof(List<PecasPendentesOrcamentoRetornoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecasPendentesOrcamentoRetornoModel>> AlteraObservacaoPecaPendente(PecaPendenteNovaObservacaoRequest request)
        {
            try
            {
                // Returns whatever list the module yields after the observation change, which the
                // attribute documents as a pending-part list.
                return Ok(moduloOrcamento.AlteraObservacaoPecaPendente(request));
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("DevolverItensAutomaticamente")]
        [ProducesResponseType(200, Type = typeof(List<string>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<string>> DevolverItensAutomaticamente(DevolverItensRequest request, bool perguntaSimNao = false)
        {
            try
            {
                // The false flag selects the automatic path, and new PecParametroModulo,
                // PecPecaBalcaoModulo and CacContatoModulo instances are built for every call.
                // perguntaSimNao comes from the query string and defaults to false.
                return Ok(moduloOrcamento.DevolverItens(request, false, new PecParametroModulo(), new PecPecaBalcaoModulo(), new CacContatoModulo(), perguntaSimNao));
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("DevolverItemUnico")]
        [ProducesResponseType(200, Type = typeof(List<string>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<string>> DevolverItemUnico(DevolverItensRequest request, bool perguntaSimNao = false)
        {
            try
            {
                // Identical to DevolverItensAutomaticamente except for the true flag passed to
                // DevolverItens.
                return Ok(moduloOrcamento.DevolverItens(request, true, new PecParametroModulo(), new PecPecaBalcaoModulo(), new CacContatoModulo(), perguntaSimNao));
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("IncluirAutomaticamenteTodosItens")]
        [ProducesResponseType(200, Type = typeof(List<string>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<string>> AtualizarItensAtuomaticamente(DevolverItensRequest request, bool perguntaSimNao = false)
        {
            try
            {
                // The route is IncluirAutomaticamenteTodosItens. The helper modules here are
                // PecParametroModulo and PecItemRevendaModulo, not the balcão and contact modules
                // used when returning items.
                return Ok(moduloOrcamento.AtualizarItensAutomaticamente(request, new PecParametroModulo(), new PecItemRevendaModulo(), perguntaSimNao));
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost]
        [Route("IncluirItemOSBalcao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarItensOSBalcao(DevolverItensRequest request)
        {
            try
            {
                // Uses AtualizarItens, which takes no perguntaSimNao flag and returns one string
                // instead of a list.
                return Ok(moduloOrcamento.AtualizarItens(request, new PecParametroModulo(), new PecItemRevendaModulo()));
            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpGet]
        [Route("ObtemPecasPendentes/{empresa}/{revenda}/{contato}/{itemEstoque}/{contador}")]
        [ProducesResponseType(200, Type = typeof(List<OfiPecaPendenteDadosModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiPecaPendenteDadosModel>> SelecionaPecaPendente(int empresa, int revenda, long contato, int itemEstoque, int contador)
        {
            try
            {
                // All five route values, itemEstoque and contador included, go straight to the
                // pending-part module.
                return Ok(moduloPecaPendente.SelecionaPecaPendente(empresa, revenda, contato, itemEstoque, contador));

            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }

        [HttpPost]
        [Route("AtualizaPecasPendentes")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaOfiPecaPendenteOrcamento(OfiPecaPendenteDadosModel request)
        {
            try
            {
                moduloPecaPendente.AtualizaProvidenciaPecaPendente(request);
                // The module returns nothing, so the fixed success text is sent back whenever no
                // exception is thrown.
                return Ok("Peça atualizada com sucesso.");

            }
            catch (System.Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }
    }
}
