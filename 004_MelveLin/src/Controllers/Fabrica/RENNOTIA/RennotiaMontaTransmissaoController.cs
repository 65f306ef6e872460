/*
 * Exposes HTTP endpoints for assembling transmission files and passes every call straight to a
 * module, with no logic of its own. Most features come as a pair: an ObterLista action takes a
 * RennotiaMontaTransmissaoInformacoesModel and returns candidate records, and an ObterExecucao
 * action takes company, dealership and the records or parameters, then returns a
 * LogExecucaoMontagemArquivoTransmissaoResult. The SelRegistro actions supply lookup selectors for
 * the parameter screens. Every action catches all exceptions in the same way and turns them into a
 * status code and body through ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.Application.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    [Route(rota)]
    [ApiController]
    public partial class RennotiaMontaTransmissaoController : ControllerBase
    {
        /// <summary>
        /// Every action route is relative to this path, for example
        /// "Fabrica/RENNOTIA/MontaTransmissao/ObterListaCig".
        /// </summary>
        private const string rota = "Fabrica/RENNOTIA/MontaTransmissao";

        /// <summary>
        /// Some actions call static methods on RennotiaMontaTransmissaoModulo and some call this
        /// instance. ASP.NET Core normally creates a controller per request, so this instance is
        /// also created per request, and nothing here keeps state between calls.
        /// </summary>
        private readonly RennotiaMontaTransmissaoModulo modulo = new RennotiaMontaTransmissaoModulo();

        /// <summary>
        /// Returns the file name the parameter module would use next for this company and
        /// dealership. This GET has no body; both ids come from the route, and a non-integer
        /// segment fails route matching before the action runs.
        /// </summary>
        [HttpGet("ObterNomeArquivoAtual/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ObterNomeArquivoAtual(int empresa, int revenda)
        {
            try
            {
                // A new RENNOTIAParametroModulo is created on each call. The two literal false
                // arguments are fixed here, so clients cannot change them.
                return Ok(new RENNOTIAParametroModulo().ProximoNomeArquivo(empresa, revenda, false, false));
            }
            catch (System.Exception ex)
            {
                // This catch block repeats in every action. The exception manager turns any
                // exception into a result whose StatusCode and Value decide the response, so the
                // 412 responses declared on the list actions can only come from this mapping.
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the manager gives no status code, the response falls back to 500 with the
                // manager's body, which matches the BeltaroExceptionModel declared for 500.
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// [ApiController] binds the complex parameter from the request body and rejects invalid
        /// models with an automatic 400 before this code runs. The same filter model is shared by
        /// all ObterLista actions.
        /// </summary>
        [HttpPost("ObterListaCig")]
        [ProducesResponseType(200, Type = typeof(List<FatMovimentoVeiculoCigModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaCig(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            try
            {
                // The call is static on the module type, not on the modulo field, so the
                // per-request instance plays no part in this listing.
                return Ok(RennotiaMontaTransmissaoModulo.ObterListaCig(parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Unlike most list actions, this one declares ActionResult&lt;List&lt;...&gt;&gt;, but
        /// Ok(...) still returns an object result, so the response is the same as for the untyped
        /// actions.
        /// </summary>
        [HttpPost("ObterListaPecPedidoPecas")]
        [ProducesResponseType(200, Type = typeof(List<PecPedidoNaoTransmitidosModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecPedidoNaoTransmitidosModel>> ObterListaPecPedidoPecas(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            try
            {
                return Ok(RennotiaMontaTransmissaoModulo.ObterListaPecPedidoPecas(parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Runs parts-order file assembly for the company and dealership taken from the route. The
        /// options object comes from the body, so both sources must be supplied for the call to
        /// bind.
        /// </summary>
        [HttpPost("ObterExecucaoPedidoPecas/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(LogExecucaoMontagemArquivoTransmissaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterExecucaoPedidoPecas(int empresa, int revenda, ParametrosExecucaoPedidoPecas parametros)
        {
            try
            {
                // Uses the instance module, unlike the list actions above. Whatever the module
                // returns, including null, is wrapped in a 200.
                return Ok(modulo.ObterExecucaoPedidoPecas(empresa, revenda, parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Warranty-request listing for service orders. The matching execution action takes a
        /// separate ParametrosExecucaoSolicitacaoGarantia, not this list's element type.
        /// </summary>
        [HttpPost("ObterListaSolicitacaoGarantia")]
        [ProducesResponseType(200, Type = typeof(List<OfiOrdemServicoSolicitacaoGarantiaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaSolicitacaoGarantia(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            try
            {
                // One of the two ObterLista actions that call the instance module instead of a
                // static method.
                return Ok(modulo.ObterListaSolicitacaoGarantia(parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Builds the warranty-request transmission for the route's company and dealership from the
        /// body parameters.
        /// </summary>
        [HttpPost("ObterExecucaoSolGarantia/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(LogExecucaoMontagemArquivoTransmissaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterExecucaoSolGarantia(int empresa, int revenda, ParametrosExecucaoSolicitacaoGarantia parametros)
        {
            try
            {
                return Ok(modulo.ObterExecucaoSolGarantia(empresa, revenda, parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// The returned element type, RennotiaCupomRevisaoTransmissaoModel, is also what
        /// ObterExecucaoCupomRevisao accepts as its body list.
        /// </summary>
        [HttpPost("ObterListaCupomRevisao")]
        [ProducesResponseType(200, Type = typeof(List<RennotiaCupomRevisaoTransmissaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaCupomRevisao(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            try
            {
                return Ok(RennotiaMontaTransmissaoModulo.ObterListaCupomRevisao(parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// The body is a bare JSON array of coupons, and the company and dealership come from the
        /// route. An empty array is passed on as is, and any handling of it is left to the module.
        /// </summary>
        [HttpPost("ObterExecucaoCupomRevisao/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(LogExecucaoMontagemArquivoTransmissaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterExecucaoCupomRevisao(int empresa, int revenda, List<RennotiaCupomRevisaoTransmissaoModel> listaCupomRevisao)
        {
            try
            {
                return Ok(modulo.ObterExecucaoCupomRevisao(empresa, revenda, listaCupomRevisao));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// The returned FatMovimentoCapaCsiModel list has the same element type that
        /// ObterExecucaoCsi accepts.
        /// </summary>
        [HttpPost("ObterListaCsi")]
        [ProducesResponseType(200, Type = typeof(List<FatMovimentoCapaCsiModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaCsi(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            try
            {
                return Ok(RennotiaMontaTransmissaoModulo.ObterListaCsi(parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Like the coupon execution action, the body is a bare list, here of
        /// FatMovimentoCapaCsiModel, passed on unchanged with the route's company and dealership.
        /// </summary>
        [HttpPost("ObterExecucaoCsi/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(LogExecucaoMontagemArquivoTransmissaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterExecucaoCsi(int empresa, int revenda, List<FatMovimentoCapaCsiModel> listaCsi)
        {
            try
            {
                return Ok(modulo.ObterExecucaoCsi(empresa, revenda, listaCsi));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Lists recompra records. No execution action for this type appears in this controller.
        /// </summary>
        [HttpPost("ObterListaRecompra")]
        [ProducesResponseType(200, Type = typeof(List<RennotiaRecompraTransmissaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaRecompra(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            try
            {
                return Ok(RennotiaMontaTransmissaoModulo.ObterListaRecompra(parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Lists warranty claim headers (RennotiaSgCapaModel). This flow is separate from
        /// ObterListaSolicitacaoGarantia and builds through ObterExecucaoSolicitacaoGarantiaVega.
        /// </summary>
        [HttpPost("ObterListaSolicitacaoGarantiaVega")]
        [ProducesResponseType(200, Type = typeof(List<RennotiaSgCapaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaSolicitacaoGarantiaVega(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            try
            {
                // Static call, separate from the instance-based ObterListaSolicitacaoGarantia even
                // though both handle warranty requests.
                return Ok(RennotiaMontaTransmissaoModulo.ObterListaSolicitacaoGarantiaVega(parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Lists service-order spreadsheet records. The Vans variant below returns the same model
        /// type through a different module method.
        /// </summary>
        [HttpPost("ObterListaPlanilhaOsThg")]
        [ProducesResponseType(200, Type = typeof(List<OfiOrdemServicoPlanilhaOsModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaPlanilhaOsThg(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            try
            {
                return Ok(RennotiaMontaTransmissaoModulo.ObterListaPlanilhaOsThg(parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// [Route] plus [AcceptVerbs("POST")] gives the same POST route that
        /// [HttpPost("ObterListaPlanilhaOsThgVans")] would, relative to rota.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<OfiOrdemServicoPlanilhaOsModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ObterListaPlanilhaOsThgVans")]
        [AcceptVerbs("POST")]
        public ActionResult ObterListaPlanilhaOsThgVans(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            try
            {
                return Ok(RennotiaMontaTransmissaoModulo.ObterListaPlanilhaOsThgVans(parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        #region Dados Padrão

        #region Obter
        /// <summary>
        /// Loads the saved default parameters for a company and dealership through a GET, with no
        /// body.
        /// </summary>
        [HttpGet("ObterDadosPadraoParametros/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(DadosPadraoParametrosModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterDadosPadraoParametros(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.ObterDadosPadraoParametros(empresa, revenda));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }
        #endregion Obter

        #region SelRegistro

        /// <summary>
        /// The SelRegistro actions return selector objects for the default-parameter screens and
        /// pass their body filter to the owning module.
        /// </summary>
        [HttpPost("SelRegistroVeiModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiModelo(VeiModeloSelRegistroModel pFiltro)
        {
            try
            {
                // Static call with fixed arguments true and 0. The client controls only the
                // filter.
                return Ok(VeiModeloModulo.SelRegistroVeiModelo(pFiltro, true, 0));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Transaction-type selector. It and its two sibling actions call the same
        /// SelRegistroTipoTransacao and differ only in the integer passed.
        /// </summary>
        [HttpPost("SelRegistroTipoTransacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacao(BuscaSelRegistro filtro)
        {
            try
            {
                // Passes 29. SelRegistroTipoTransacaoSwtVarejo passes 27 and
                // SelRegistroTipoTransacaoDeca passes 28, with the same filter type and the same
                // true flag.
                return Ok(new FatTipoTransacaoModulo().SelRegistroTipoTransacao(filtro, 29, true));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Category selector that takes a dedicated Desconsiderar filter model, not the generic
        /// BuscaSelRegistro.
        /// </summary>
        [HttpPost("SelRegistroPecCategoriaDesconsiderar")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroPecCategoriaDesconsiderar(PecCategoriaSelRegistroDesconsiderarModel filtro)
        {
            try
            {
                return Ok(new PecCategoriaModulo().SelRegistroPecCategoriaDesconsiderar(filtro, true));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        [HttpPost("SelRegistroTipoTransacaoSwtVarejo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoSwtVarejo(BuscaSelRegistro filtro)
        {
            try
            {
                // Same call as SelRegistroTipoTransacao except for the integer 27.
                return Ok(new FatTipoTransacaoModulo().SelRegistroTipoTransacao(filtro, 27, true));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Vehicle category selector. It passes the fixed values true and 0, as
        /// SelRegistroVeiModelo does.
        /// </summary>
        [HttpPost("SelRegistroCategoriaVeiculo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoriaVeiculo(SelRegistroCategoriaVeiculoModel filtro)
        {
            try { 
                return Ok(new VeiCategoriaVeiculoModulo().SelRegistroCategoriaVeiculo(filtro, true, 0));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Fuel selector with a Desconsiderar filter model, following the same pattern as the
        /// parts-category action.
        /// </summary>
        [HttpPost("SelRegistroVeiCombustivelDesconsiderar")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiCombustivelDesconsiderar(VeiCombustivelSelRegistroDesconsiderarModel filtro)
        {
            try
            {
                return Ok(new VeiCombustivelModulo().SelRegistroVeiCombustivelDesconsiderar(filtro, true));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Client-category selection. It uses a SelecionadosCategoria filter and calls a
        /// SelecionarCategoriasCliente method, not a SelRegistro one.
        /// </summary>
        [HttpPost("SelecionarCategoriasCliente")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarCategoriasCliente(SelecionadosCategoria filtro)
        {
            try
            {
                return Ok(new FatCategoriaClienteModulo().SelecionarCategoriasCliente(filtro, true));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }
        
        /// <summary>
        /// This is the only selector action that acts on the returned object before sending it.
        /// </summary>
        [HttpPost("SelRegistroOfiCategoriaOS")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOfiCategoriaOS(SelRegistroOfiCategoriaOS filtro)
        {
            try
            {
                var selRegistroOfiCategoriaOS = new OfiCategoriaOSModulo().SelRegistroOfiCategoriaOS(filtro, true, true);
                // execute runs before serialization, so the object is returned only after that
                // step. Its other selector actions return module results without this call.
                selRegistroOfiCategoriaOS.execute();
                return Ok(selRegistroOfiCategoriaOS);
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        [HttpPost("SelRegistroTipoTransacaoDeca")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoDeca(BuscaSelRegistro filtro)
        {
            try
            {
                // Same call as SelRegistroTipoTransacao except for the integer 28.
                return Ok(new FatTipoTransacaoModulo().SelRegistroTipoTransacao(filtro, 28, true));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Service-order selector. Like the model selector, it uses a static module call with true
        /// and 0.
        /// </summary>
        [HttpPost("SelRegistroOfiOrdemServico")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOfiOrdemServico(OfiOrdemServicoSelRegistroModel filtro)
        {
            try
            {
                return Ok(OfiOrdemServicoModulo.SelRegistroOfiOrdemServico(filtro, true, 0));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }
        #endregion SelRegistro

        #endregion Dados Padrão

        /// <summary>
        /// Unlike the other execution actions, the company and dealership come from body properties
        /// here, not from the route, so the route has no parameters.
        /// </summary>
        [HttpPost("ObterExecucaoSolicitacaoGarantiaVega")]
        [ProducesResponseType(200, Type = typeof(LogExecucaoMontagemArquivoTransmissaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterExecucaoSolicitacaoGarantiaVega(SolicitacaoGarantiaVegaRequestModel parametro)
        {
            try
            {
                // A null body would make the property access throw inside the try, and the catch
                // would turn that into an error response. GerarSgPorDefeito is passed through
                // unchanged for the module to apply.
                return Ok(modulo.ObterExecucaoSolicitacaoGarantiaVega(parametro.Empresa, parametro.Revenda, parametro.GerarSgPorDefeito, parametro.ListaSolicitacaoGarantia));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }


        /// <summary>
        /// Lists parts stock items. The action name differs from the module method it calls,
        /// ExportaItemEstoqueEstoquePecas.
        /// </summary>
        [HttpPost("ObterListaEstoquePecas")]
        [ProducesResponseType(200, Type = typeof(List<PecItemEstoqueEstoquePecasModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecItemEstoqueEstoquePecasModel>> ObterListaEstoquePecas(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            try
            {
                // Static call that uses the same filter model as the other list actions. The typed
                // return matches the declared 200 response.
                return Ok(RennotiaMontaTransmissaoModulo.ExportaItemEstoqueEstoquePecas(parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }
    }
}
