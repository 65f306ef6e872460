/*
 * Exposes the NotasEntrada screen as HTTP endpoints, each a thin wrapper that forwards its bound
 * request to a business module and wraps the module's result in a 200 response. Screen events go
 * either to the shared FatMovimentoCapaModulo field or to a FatApplicationMovimentoCapaModulo,
 * FatApplicationMovimentoItemModulo or FatMovimentoItemModulo created for that single call, while
 * lookups go to modules such as FatTipoTransacaoModulo, FinOrigemModulo or GerDepartamentoModulo.
 * The controller keeps no state of its own beyond that one field, so the order of calls (validate,
 * prepare, save, totalize) is driven entirely by the client. Every action catches any exception
 * and lets ExceptionManager.RetornaMensagemDeErro decide the status code and body that go back.
 */
using System;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulo;
using MelveLin.Parcerias.Modulo;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using MelveLin.Financeiro.Modulo;
using MelveLin.Seguranca.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Application.Faturamento.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.SisLog.Modulo;

namespace MelveLin.Controllers.Pecas.Transacoes.Entradas
{
    [Route("Pecas/Transacoes/Entradas/NotasEntrada")]
    [ApiController]
    public partial class NotasEntradaController : ControllerBase
    {
        /// <summary>
        /// Used by every action that calls modulo. It is built once with the controller instance,
        /// and under the framework's default activation a controller serves a single request, so
        /// nothing this module holds is carried from one request to the next. Actions that
        /// construct their own module instead of using this field get a fresh object on each call.
        /// </summary>
        private readonly FatMovimentoCapaModulo modulo = new FatMovimentoCapaModulo();
        #region Tela - Notas Entrada

        /// <summary>
        /// The usuario route segment is bound as an int; a segment that is not a whole number fails
        /// binding, and [ApiController] then answers 400 before this body runs. The user value goes
        /// to the combo query together with a fixed 0 second argument, and the list is returned as
        /// the module builds it.
        /// </summary>
        [HttpGet("RetornaTipoTransacao/{usuario}")]
        [ProducesResponseType((int)200, Type = typeof(List<ComboFatTipoTransacao>))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboFatTipoTransacao>> RetornaTipoTransacao(int usuario)
        {
            try
            {
                return Ok(new FatTipoTransacaoModulo().ComboRetornaListaFatTipoTransacao(usuario, 0));
            }
            catch (Exception e)
            {
                // RetornaMensagemDeErro turns the caught exception into a status code and a body.
                // When it supplies no status code, the ?? on the next line falls back to 500.
                // Because the try block can only return Ok, any 208 or 412 listed in an action's
                // attributes can reach the client only through this path, so the modules report
                // refusals and confirmation prompts by throwing. The same catch shape repeats in
                // every action below.
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Goes to a FatApplicationMovimentoCapaModulo created for this call, not to the shared
        /// field. With [ApiController] the complex request parameter is read from the JSON body,
        /// and a body that fails model validation gets an automatic 400 without reaching the
        /// module.
        /// </summary>
        [HttpPost("TipoTransacaoNotaExit")]
        [ProducesResponseType((int)200, Type = typeof(TipoTransacaoNotaExitResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TipoTransacaoNotaExitResult> TipoTransacaoNotaExit(TipoTransacaoNotaExitRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().TipoTransacaoNotaExit(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Parameterless lookup served by the shared module. Whatever list the module returns is
        /// sent unchanged, so an empty list reaches the client as 200 with an empty JSON array
        /// rather than as an error.
        /// </summary>
        [HttpGet("RetornaTipoModalidade")]
        [ProducesResponseType((int)200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> RetornaTipoModalidade()
        {
            try
            {
                return Ok(modulo.ListaTipoModalidade());
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        /// <summary>
        /// Reads the list from GetFatViaTransporte on a module constructed for this call; nothing
        /// in the request narrows it, so every caller receives the same list for the same data.
        /// </summary>
        [HttpGet("RetornaViaTransporte")]
        [ProducesResponseType((int)200, Type = typeof(List<FatViaTransporteModel>))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatViaTransporteModel>> RetornaViaTransporte()
        {
            try
            {
                return Ok(new FatViaTransporteModulo().GetFatViaTransporte());
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Calls the static SelRegistroGerDepartamentoModulo with the body filter plus the fixed
        /// arguments 1 and false, passed through unchanged. SelRegistroFonte below takes the same
        /// filter type but passes 0 where this passes 1.
        /// </summary>
        [HttpPost("SelRegistroDepartamento")]
        [ProducesResponseType((int)200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroDepartamento(GerDepartamentoModuloSelRegistro pFiltro)
        {
            try
            {
                return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 1, false));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Reuses GerDepartamentoModuloSelRegistro as its filter, so this lookup and
        /// SelRegistroDepartamento share one request shape on the client; a change to that type
        /// affects both endpoints at once.
        /// </summary>
        [HttpPost("SelRegistroFonte")]
        [ProducesResponseType((int)200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroFonte(GerDepartamentoModuloSelRegistro pFiltro)
        {
            try
            {
                return Ok(FatFonteModulo.SelRegistroFonte(pFiltro, 0, false));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Lookup through a FatModeloNfUsofiscalModulo built per call; no input is taken, and the
        /// result list is returned as given.
        /// </summary>
        [HttpGet("RetornaModelosNF")]
        [ProducesResponseType((int)200, Type = typeof(List<ModeloNFModel>))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ModeloNFModel>> RetornaModelosNF()
        {
            try
            {
                return Ok(new FatModeloNfUsofiscalModulo().RetornaModelosNF());
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Handled by the shared module. A 412 with a plain string body is declared; per the catch
        /// path above, it can only come from an exception the module raises while judging the
        /// request.
        /// </summary>
        [HttpPost("AjusteEstornoClick")]
        [ProducesResponseType((int)200, Type = typeof(AjusteEstornoClickResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AjusteEstornoClickResult> AjusteEstornoClick(AjusteEstornoClickRequest request)
        {
            try
            {
                return Ok(modulo.AjusteEstornoClick(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Delegates to FornecedorNotaExit on the shared module and returns its result object
        /// whole; a 412 here likewise originates in an exception.
        /// </summary>
        [HttpPost("FornecedorNotaExit")]
        [ProducesResponseType((int)200, Type = typeof(FornecedorNotaExitResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FornecedorNotaExitResult> FornecedorNotaExit(FornecedorNotaExitRequest request)
        {
            try
            {
                return Ok(modulo.FornecedorNotaExit(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Delegates to InfoAdicionalNota on the shared module; the request and result types are
        /// passed through untouched.
        /// </summary>
        [HttpPost("InfoAdicionalNota")]
        [ProducesResponseType((int)200, Type = typeof(InfoAdicionalNotaResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InfoAdicionalNotaResult> InfoAdicionalNota(InfoAdicionalNotaRequest request)
        {
            try
            {
                return Ok(modulo.InfoAdicionalNota(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The route is BtnConfirmaNFe, but the work is done by AbreTelaEvento on the shared module
        /// using an AbreTelaEventoRequest, so the endpoint and the module method are named
        /// independently; renaming one does not rename the other.
        /// </summary>
        [HttpPost("BtnConfirmaNFe")]
        [ProducesResponseType((int)200, Type = typeof(AbreTelaEventoResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AbreTelaEventoResult> BtnConfirmaNFe(AbreTelaEventoRequest request)
        {
            try
            {
                return Ok(modulo.AbreTelaEvento(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Validation only. On success the client gets true and nothing else; every other outcome,
        /// including the 208 confirmation model and the 412 message listed above, arrives through
        /// the catch, so the client learns of problems solely from non-200 responses.
        /// </summary>
        [HttpPost("ValidaAlterarArqDanfe")]
        [ProducesResponseType((int)200, Type = typeof(bool))]
        [ProducesResponseType((int)208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ValidaAlterarArqDanfe(ValidaIncluirAlterarArqDanfeRequest request)
        { 
            try 
            {
                // Any value this call might return is discarded; reaching the next line simply
                // means no exception was raised.
                modulo.ValidaAlterarArqDanfe(request);
                return Ok(true); 
            }
            catch (Exception e)
            { 
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value); 
            }
        }

        /// <summary>
        /// [FromForm] together with [Consumes("multipart/form-data")] overrides the body inference
        /// of [ApiController], so the request, including any uploaded file, is bound from form
        /// fields. A request sent with another content type does not match this action and the
        /// framework answers 415.
        /// </summary>
        [HttpPost("IncluiAlteraArqDanfe")]
        [Consumes("multipart/form-data")]
        [ProducesResponseType((int)200, Type = typeof(IncluirAlterarArqDanfeResponseModel))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IncluirAlterarArqDanfeResponseModel> IncluiAlteraArqDanfe([FromForm]IncluirAlterarArqDanfeRequest request)
        { 
            try 
            { 
                // The module's return value becomes NomeArquivo, so the client sees exactly the
                // name the module produced. The message text is fixed and is the same whether a
                // file was added or replaced.
                var resultado = modulo.IncluiAlteraArqDanfe(request);
                var response = new IncluirAlterarArqDanfeResponseModel()
                {
                    Message = "Arquivo danfe alterado com sucesso!",
                    NomeArquivo = resultado,
                };

                return Ok(response); 
            }
            catch (Exception e)
            { 
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value); 
            }
        }

        /// <summary>
        /// Delegates to the shared module; the VisualizaArquivoDanfeModel it returns is serialized
        /// as the response body without changes.
        /// </summary>
        [HttpPost("VisualizarArquivoDanfe")]
        [ProducesResponseType((int)200, Type = typeof(VisualizaArquivoDanfeModel))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VisualizaArquivoDanfeModel> VisualizarArquivoDanfe(VisualizaArquivoDanfeRequest request)
        {
            try
            {
                return Ok(modulo.VisualizarArquivoDanfe(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Shared-module call returning the data the transfer modal needs; refusals surface as 412
        /// through the catch.
        /// </summary>
        [HttpPost("AbrirModalNfTransferencia")]
        [ProducesResponseType((int)200, Type = typeof(AbrirModalNfTransferenciaResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AbrirModalNfTransferenciaResult> AbrirModalNfTransferencia(AbrirModalNfTransferenciaRequest request)
        {
            try
            {
                return Ok(modulo.AbrirModalNfTransferencia(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Runs on a FatApplicationMovimentoCapaModulo created for this request, so any state that
        /// module builds during the import ends with the call.
        /// </summary>
        [HttpPost("ImportarItensNotaTransferencia")]
        [ProducesResponseType((int)200, Type = typeof(ImportarItensNotaTransferenciaResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImportarItensNotaTransferenciaResult> ImportarItensNotaTransferencia(ImportarItensNotaTransferenciaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().ImportarItensNotaTransferencia(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Also uses a per-call FatApplicationMovimentoCapaModulo; the SelRegistro result is the
        /// same wrapper type the other SelRegistro endpoints return, so the client can treat them
        /// alike.
        /// </summary>
        [HttpPost("SelRegistroImportarItensNota")]
        [ProducesResponseType((int)200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroImportarItensNota(SelRegistroImportarItensNotaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().SelRegistroImportarItensNota(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Static GerMotivoModulo call with false then 0 after the filter, the reverse order from
        /// SelRegistroDepartamento, which passes the number before the flag.
        /// </summary>
        [HttpPost("SelRegistroMotivo")]
        [ProducesResponseType((int)200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroMotivo(GerMotivoSelRegistro pFiltro)
        {
            try
            {
                return Ok(GerMotivoModulo.SelRegistroMotivo(pFiltro, false, 0));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Static FinOrigemModulo.SelRegistroOrigem with a false flag. SelRegistroOrigemPagamento
        /// further down accepts the same SelRegistroFinOrigemRequest but calls an instance method,
        /// so the two lookups can be changed separately.
        /// </summary>
        [HttpPost("SelRegistroOrigem")]
        [ProducesResponseType((int)200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroOrigem(MelveLin.DTO.Models.Financeiro.SelRegistroFinOrigemRequest pFiltro)
        {
            try
            {
                return Ok(FinOrigemModulo.SelRegistroOrigem(pFiltro, false));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Instance call on a FatCodfiscalOperacaoModulo made for this request, with the fixed
        /// arguments false and 1 passed unchanged.
        /// </summary>
        [HttpPost("SelRegistroCodfiscalOperacao")]
        [ProducesResponseType((int)200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroCodfiscalOperacao(SelRegistroCodfiscalOperacaoRequest pFiltro)
        {
            try
            {
                return Ok(new FatCodfiscalOperacaoModulo().SelRegistroCodfiscalOperacao(pFiltro, false, 1));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Only 200 and 500 are declared, but ProducesResponseType only documents responses; an
        /// exception the mapper assigns another code to is still returned with that code.
        /// </summary>
        [HttpPost("ValDescontoExit")]
        [ProducesResponseType((int)200, Type = typeof(ValDescontoExitResult))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValDescontoExitResult> ValDescontoExit(ValDescontoExitRequest request)
        {
            try
            {
                return Ok(modulo.ValDescontoExit(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Like ValidaAlterarArqDanfe, success carries only true, and the module's work is judged
        /// by the absence of an exception; a 412 comes from the catch.
        /// </summary>
        [HttpPost("VeiculoOrigemExit")]
        [ProducesResponseType((int)200, Type = typeof(bool))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> VeiculoOrigemExit(VeiculoOrigemExitRequest request)
        {
            try
            {
                new FatApplicationMovimentoCapaModulo().VeiculoOrigemExit(request);

                return Ok(true);
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Both 208 and 412 are declared, so the module may stop this step either to ask the user
        /// for confirmation or to refuse it, in each case by throwing.
        /// </summary>
        [HttpPost("SomaIcmsRetidoExit")]
        [ProducesResponseType((int)200, Type = typeof(SomaIcmsRetidoExitResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SomaIcmsRetidoExitResult> SomaIcmsRetidoExit(SomaIcmsRetidoExitRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().SomaIcmsRetidoExit(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Per-call FatApplicationMovimentoCapaModulo returning a SelRegistro for the body filter;
        /// no arguments are added here.
        /// </summary>
        [HttpPost("SelRegistroNf")]
        [ProducesResponseType((int)200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroNf(SelRegistroNfRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().SelRegistroNf(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Same pattern as SelRegistroNf, with its own request type and module method.
        /// </summary>
        [HttpPost("SelRegistroNfPeca")]
        [ProducesResponseType((int)200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroNfPeca(SelRegistroNfPecaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().SelRegistroNfPeca(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Per-call application module; the import result object is returned whole, and a 412 is
        /// declared for refusals raised as exceptions.
        /// </summary>
        [HttpPost("RealizaImportarEncomRecFuturo")]
        [ProducesResponseType((int)200, Type = typeof(RealizaImportarEncomRecFuturoResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RealizaImportarEncomRecFuturoResult> RealizaImportarEncomRecFuturo(RealizaImportarEncomRecFuturoRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().RealizaImportarEncomRecFuturo(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Handled by the shared module with the request passed through unchanged.
        /// </summary>
        [HttpPost("RegimeEspecialSTExit")]
        [ProducesResponseType((int)200, Type = typeof(RegimeEspecialSTExitResult))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]        
        public ActionResult<RegimeEspecialSTExitResult> RegimeEspecialSTExit(RegimeEspecialSTExitRequest request)
        {
            try
            {
                return Ok(modulo.RegimeEspecialSTExit(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The route spells Icms, while the module method is DiferencialICMSClick; only the route
        /// string is what clients call.
        /// </summary>
        [HttpPost("DiferencialIcmsClick")]
        [ProducesResponseType((int)200, Type = typeof(DiferencialIcmsClickResult))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]        
        public ActionResult<DiferencialIcmsClickResult> DiferencialIcmsClick(DiferencialIcmsClickRequest request)
        {
            try
            {
                return Ok(modulo.DiferencialICMSClick(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Both route segments are bound as int and passed in order empresa, revenda to
        /// GetCodfiscalOperacao; a non-numeric segment is rejected with 400 before the call.
        /// </summary>
        [HttpGet("RetornaListaFatCodFiscal/{empresa}/{revenda}")]
        [ProducesResponseType((int)200, Type = typeof(List<FatCodfiscalOperacaoCombo>))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatCodfiscalOperacaoCombo>> RetornaListaFatCodFiscal(int empresa, int revenda)
        {
            try
            {
                return Ok(new FatCodfiscalOperacaoModulo().GetCodfiscalOperacao(empresa, revenda));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// First of four actions with the same shape (Frete, Seguro, Embalagem, Encargos): each
        /// sends its own request type to the matching CFOExit method on the shared module and
        /// returns that method's result unchanged.
        /// </summary>
        [HttpPost("FreteCFOExit")]
        [ProducesResponseType((int)200, Type = typeof(FreteCFOExitResult))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FreteCFOExitResult> FreteCFOExit(FreteCFOExitRequest request)
        {
            try
            {
                return Ok(modulo.FreteCFOExit(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Same shape as FreteCFOExit, calling SeguroCFOExit on the shared module.
        /// </summary>
        [HttpPost("SeguroCFOExit")]
        [ProducesResponseType((int)200, Type = typeof(SeguroCFOExitResult))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SeguroCFOExitResult> SeguroCFOExit(SeguroCFOExitRequest request)
        {
            try
            {
                return Ok(modulo.SeguroCFOExit(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Same shape again, calling EmbalagemCFOExit.
        /// </summary>
        [HttpPost("EmbalagemCFOExit")]
        [ProducesResponseType((int)200, Type = typeof(EmbalagemCFOExitResult))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<EmbalagemCFOExitResult> EmbalagemCFOExit(EmbalagemCFOExitRequest request)
        {
            try
            {
                return Ok(modulo.EmbalagemCFOExit(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Last of the four, calling EncargosCFOExit.
        /// </summary>
        [HttpPost("EncargosCFOExit")]
        [ProducesResponseType((int)200, Type = typeof(EncargosCFOExitResult))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<EncargosCFOExitResult> EncargosCFOExit(EncargosCFOExitRequest request)
        {
            try
            {
                return Ok(modulo.EncargosCFOExit(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Parameterless list from the shared module, sent in the same TipoGenericoModel shape as
        /// RetornaTipoModalidade.
        /// </summary>
        [HttpGet("ListaMotivoDesoneracao")]
        [ProducesResponseType((int)200, Type = typeof(List<TipoGenericoModel>))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoGenericoModel>> ListaMotivoDesoneracao()
        {
            try
            {
                return Ok(modulo.ListaMotivoDesoneracao());
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Passes the body filter with the fixed arguments 20 and false to a FatTipoTransacaoModulo
        /// built per call; those values are not taken from the client.
        /// </summary>
        [HttpPost("SelRegistroTipoTransacao")]
        [ProducesResponseType((int)200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroTipoTransacao(Utils.CNPComponentes.BuscaSelRegistro filtro)
        {
            try
            {
                return Ok(new FatTipoTransacaoModulo().SelRegistroTipoTransacao(filtro, 20, false));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Instance call on a new FinOrigemModulo with the flag false, unlike the static
        /// SelRegistroOrigem above, which takes the same request type.
        /// </summary>
        [HttpPost("SelRegistroOrigemPagamento")]
        [ProducesResponseType((int)200, Type = typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroOrigemPagamento(MelveLin.DTO.Models.Financeiro.SelRegistroFinOrigemRequest pFiltro)
        {
            try
            {
                return Ok(new FinOrigemModulo().SelRegistroOrigemPagamento(pFiltro, false));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Shared-module handler; the result object is returned as built.
        /// </summary>
        [HttpPost("UsaRateiroFreteClick")]
        [ProducesResponseType((int)200, Type = typeof(UsaRateiroFreteClickResult))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<UsaRateiroFreteClickResult> UsaRateiroFreteClick(UsaRateiroFreteClickRequest request)
        {
            try
            {
                return Ok(modulo.UsaRateiroFreteClick(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Shared-module handler for ValFretePfExit with the request passed through unchanged.
        /// </summary>
        [HttpPost("ValFretePfExit")]
        [ProducesResponseType((int)200, Type = typeof(ValFretePfExitResult))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValFretePfExitResult> ValFretePfExit(ValFretePfExitRequest request)
        {
            try
            {
                return Ok(modulo.ValFretePfExit(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Shared-module handler for PctAliqicmsIcmsretPfExit with the request passed through
        /// unchanged.
        /// </summary>
        [HttpPost("PctAliqicmsIcmsretPfExit")]
        [ProducesResponseType((int)200, Type = typeof(PctAliqicmsIcmsretPfExitResult))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PctAliqicmsIcmsretPfExitResult> PctAliqicmsIcmsretPfExit(PctAliqicmsIcmsretPfExitRequest request)
        {
            try
            {
                return Ok(modulo.PctAliqicmsIcmsretPfExit(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Shared-module validation; unlike ValidaAlterarArqDanfe it returns a result object on
        /// success, and a 412 is declared for refusals.
        /// </summary>
        [HttpPost("ValidaClienteNfDespesas")]
        [ProducesResponseType((int)200, Type = typeof(ValidaClienteNfDespesasResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValidaClienteNfDespesasResult> ValidaClienteNfDespesas(ValidaClienteNfDespesasRequest request)
        {
            try
            {
                return Ok(modulo.ValidaClienteNfDespesas(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Unpacks six fields in the order Empresa, Revenda, NumeroNotaFiscal, SerieNotaFiscal,
        /// TipoTransacao, Contador, whereas the sibling queries hand over the whole model; fields
        /// the client leaves out keep their default values. If pFiltro were null, the first field
        /// access would throw NullReferenceException, which the catch then maps like any other
        /// error.
        /// </summary>
        [HttpPost("ConsultaPecasNotaFiscal")]
        [ProducesResponseType((int)200, Type = typeof(List<ItemEntradaSimplificadoModel>))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ItemEntradaSimplificadoModel>> ConsultaPecasNotaFiscal(FatMovimentoCapaBaseModel pFiltro)
        {
            try
            {
                return Ok(new FatMovimentoItemModulo().ItensEntradaSimplificado(pFiltro.Empresa, pFiltro.Revenda, pFiltro.NumeroNotaFiscal, pFiltro.SerieNotaFiscal, pFiltro.TipoTransacao, pFiltro.Contador));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Runs on a FatApplicationMovimentoItemModulo made for this call; the success text is
        /// fixed, and a 208 confirmation can only come from the catch.
        /// </summary>
        [HttpPost("AtualizarPedidoItens")]
        [ProducesResponseType((int)200, Type = typeof(string))]
        [ProducesResponseType((int)208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarPedidoItens(AtualizarPedidoItensRequest pFiltro)
        {
            try
            {
                new FatApplicationMovimentoItemModulo().AtualizarPedidoItens(pFiltro);
                return Ok("Pedido atualizado nos itens!");
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Receives the whole FatMovimentoCapaBaseModel and leaves interpretation of its fields to
        /// ConsultaValoresNCM.
        /// </summary>
        [HttpPost("ConsultaValoresNCM")]
        [ProducesResponseType((int)200, Type = typeof(List<ValorItemNcmModel>))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ValorItemNcmModel>> ConsultaValoresNCM(FatMovimentoCapaBaseModel pFiltro)
        {
            try
            {
                return Ok(new FatMovimentoItemModulo().ConsultaValoresNCM(pFiltro));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Same request model as the previous query; returns a list of PecaEquivalenteModel for the
        /// client to choose from.
        /// </summary>
        [HttpPost("ConsultaPecaEquivalente")]
        [ProducesResponseType((int)200, Type = typeof(List<PecaEquivalenteModel>))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecaEquivalenteModel>> ConsultaPecaEquivalente(FatMovimentoCapaBaseModel pFiltro)
        {
            try
            {
                return Ok(new FatMovimentoItemModulo().ConsultaPecaEquivalente(pFiltro));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Returns a single PecaEquivalenteModel, the same type AtualizaPecaEquivalente accepts as
        /// its body, so the object chosen here can be sent back unchanged to be saved.
        /// </summary>
        [HttpPost("PecaEquivalenteSelecionadaClick")]
        [ProducesResponseType((int)200, Type = typeof(PecaEquivalenteModel))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecaEquivalenteModel> PecaEquivalenteSelecionadaClick(PecaEquivalenteSelecionadaClickRequest pFiltro)
        {
            try
            {
                return Ok(new FatApplicationMovimentoItemModulo().PecaEquivalenteSelecionadaClick(pFiltro));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Saves through a FatMovimentoItemModulo made for this call; only the confirmation text
        /// goes back, not the updated model.
        /// </summary>
        [HttpPost("AtualizaPecaEquivalente")]
        [ProducesResponseType((int)200, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaPecaEquivalente(PecaEquivalenteModel pFiltro)
        {
            try
            {
                new FatMovimentoItemModulo().AtualizaPecaEquivalente(pFiltro);

                // Both format arguments are constants, so the message is the same on every
                // success.
                return Ok(String.Format("{0} alterado com sucesso!", "Peça equivalente"));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// AcceptVerbs("GET") plus Route maps this action the same way
        /// HttpGet("RetornaFuncoesTela") would.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaFuncoesTela")]
        [ProducesResponseType((int)200, Type = typeof(List<FuncaoSimplificadaModel>))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FuncaoSimplificadaModel>> RetornaFuncoesTela()
        {
            try
            {
                // The six integers are fixed in this line and a new list is built on each call, so
                // what comes back depends only on this literal list and the module, never on the
                // request.
                return Ok(new GerFuncaoModulo().MostraGrigFuncoes(new List<int>() { 134, 362, 456, 531, 571, 664 }));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The route is ProcurarNotaFiscalEntrada, while the C# method is named
        /// ObterListaDespachoNotas; clients reach it only by the route. A new OfiParametroModulo is
        /// handed to the shared module on each call.
        /// </summary>
        [HttpPost("ProcurarNotaFiscalEntrada")]
        [ProducesResponseType((int)200, Type = typeof(List<ProcurarNotaFiscalEntradaResult>))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ProcurarNotaFiscalEntradaResult>> ObterListaDespachoNotas(ProcurarNotaFiscalEntradaRequest request)
        {
            try
            {
                return Ok(modulo.ProcurarNotaFiscalEntrada(request, new OfiParametroModulo()));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Loads one record through ObterRegistroFatMovimentoCapa using the key fields of the base
        /// model.
        /// </summary>
        [HttpPost("DetalhesNotaFiscalEntrada")]
        [ProducesResponseType((int)200, Type = typeof(FatMovimentoCapaDadosModel))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatMovimentoCapaDadosModel> DetalhesNotaFiscalEntrada(FatMovimentoCapaBaseModel request)
        {
            try
            {
                return Ok(modulo.ObterRegistroFatMovimentoCapa(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Passes a new OfiAtendimentoModulo to the shared module on each call; a 208 confirmation
        /// is declared, so preparation may pause for the user by throwing.
        /// </summary>
        [HttpPost("PreparaInserirNotaEntrada")]
        [ProducesResponseType((int)200, Type = typeof(PreparaInserirNotaEntradaModel))]
        [ProducesResponseType((int)208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PreparaInserirNotaEntradaModel> PreparaInserirNotaEntrada(PreparaInserirNotaEntradaRequest request)
        {
            try
            {
                return Ok(modulo.PreparaInserirNotaEntrada(request, new OfiAtendimentoModulo()));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Creation and alteration share ManutencaoCriaAlteraNotaEntrada: here no original record
        /// is passed (null) and the flag is 'I'.
        /// </summary>
        [HttpPost("CriaNotaFiscalEntrada")]
        [ProducesResponseType((int)200, Type = typeof(ManipulaNotaEntradaResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManipulaNotaEntradaResult> CriaNotaFiscalEntrada(ManipulaNotaEntradaModel request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().ManutencaoCriaAlteraNotaEntrada(request, null, 'I'));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Mapped to HTTP PUT. Uses the same method as creation but supplies
        /// request.RegistroOriginal as the original record and the flag 'A', so the module receives
        /// both the edited and the original data.
        /// </summary>
        [HttpPut("AlteraNotaFiscalEntrada")]
        [ProducesResponseType((int)200, Type = typeof(ManipulaNotaEntradaResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManipulaNotaEntradaResult> AlteraNotaFiscalEntrada(AlteraNotaEntradaModel request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().ManutencaoCriaAlteraNotaEntrada(request, request.RegistroOriginal, 'A'));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Mapped to PUT, not DELETE, with the request read from the JSON body. The success message
        /// is fixed and does not report how many records were removed.
        /// </summary>
        [HttpPut("DeletaNotaEntrada")]
        [ProducesResponseType((int)200, Type = typeof(string))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletaNotaEntrada(DeletaNotaEntradaRequest request)
        {
            try
            {
                new FatApplicationMovimentoCapaModulo().DeletaNotaEntrada(request);

                return Ok(String.Format("{0} excluído(s) com sucesso!", "Nota Entrada"));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Separate from Totaliza so the client can check first; a 208 confirmation is declared for
        /// cases that need the user's agreement.
        /// </summary>
        [HttpPost("ValidaTotaliza")]
        [ProducesResponseType((int)200, Type = typeof(ValidaTotalizaResult))]
        [ProducesResponseType((int)208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValidaTotalizaResult> ValidaTotaliza(ValidaTotalizaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().ValidaTotaliza(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Calls Totaliza with the fixed flag false; both 208 and 412 are declared, so totalization
        /// may pause for confirmation or be refused, always through an exception.
        /// </summary>
        [HttpPost("Totaliza")]
        [ProducesResponseType((int)200, Type = typeof(TotalizaResult))]
        [ProducesResponseType((int)208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TotalizaResult> Totaliza(TotalizaRequest request)
        {
            try
            {
                return Ok(new FatApplicationMovimentoCapaModulo().Totaliza(request, false));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Queried through a FatMovimentoItemModulo built per call; the ConsulaFechamentoResult it
        /// returns is sent unchanged.
        /// </summary>
        [HttpPost("ConsultaFechamentoNota")]
        [ProducesResponseType((int)200, Type = typeof(ConsulaFechamentoResult))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsulaFechamentoResult> ConsultaFechamentoNota(ConsultaFechamentoRequest request)
        {
            try
            {
                return Ok(new FatMovimentoItemModulo().ConsultaFechamentoNota(request));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The route is ConsultarNfComplementar, but the work is done by BtnVerificaNf on a
        /// per-call application module. Storing the result in a local before Ok has the same effect
        /// as returning the call directly.
        /// </summary>
        [HttpPost("ConsultarNfComplementar")]
        [ProducesResponseType((int)200, Type = typeof(BtnVerificaNfResult))]
        [ProducesResponseType((int)208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType((int)412, Type = typeof(string))]
        [ProducesResponseType((int)500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BtnVerificaNfResult> ConsultarNfComplementar(BtnVerificaNfRequest request)
        {
            try
            {
                BtnVerificaNfResult result = new FatApplicationMovimentoCapaModulo().BtnVerificaNf(request);

                return Ok(result);
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        #endregion

    }
}
