/*
 * Exposes the workshop's requested-part operations as HTTP endpoints under the route prefix
 * Oficina/PecaSolicitada. Each action is a thin wrapper: it builds the module objects it needs,
 * calls one module method and wraps the result in a 200 response. Most write actions go through
 * AtendimentoOficinaModulo, either the field below or a fresh local instance. Reads and the PDF
 * report use OfiPecaSolicitadaModulo, OfiSolicitacaoModulo and RelatorioSeparacaoPecasModulo.
 * Every action catches any exception and hands it to ExceptionManager.RetornaMensagemDeErro, whose
 * status code and value become the response, so business rules and error codes are decided in the
 * modules and that manager, not here.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Aplicacao.Controllers;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina/PecaSolicitada")]
    [ApiController]
    public partial class OfiPecaSolicitadaController : MelveLinControllerBase<OfiPecaSolicitadaController>
    {
        /// <summary>
        /// Created with each controller instance, and ASP.NET Core activates a controller per
        /// request, so this module serves only the actions of one request. Only the first eight
        /// actions use this field; the POST actions from BloquearDesbloquearPecas onward create
        /// their own local AtendimentoOficinaModulo. A change to how this field is built therefore
        /// does not reach those later actions.
        /// </summary>
        readonly AtendimentoOficinaModulo atendimentoOficinaModulo = new();

        /// <summary>
        /// Método para Inserir uma peça na solicitação 
        /// <param name="peca"></param> OfiPecaSolicitadaInsereModel
        /// </summary>
        [HttpPost("Inserir")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(OfiPecaSolicitadaModel))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiPecaSolicitadaModel> InserirPeca(OfiPecaSolicitadaInsereModel peca, bool usaOrcamento = false, int? codigoOrigem = null)
        {
            try
            {
                // With [ApiController], the complex peca parameter is bound from the request body,
                // while usaOrcamento and codigoOrigem come from the query string. For example,
                // Inserir?usaOrcamento=true&codigoOrigem=5 reaches the module as true and 5; when
                // omitted they arrive as false and null. Null is always passed in the second
                // position, and the module's return value becomes the response body.
                return Ok(atendimentoOficinaModulo.InserirPecaAtendimentoOfi(peca, null, usaOrcamento,codigoOrigem));
            }
            catch (Exception ex)
            {

                // This is the only path to a non-200 answer besides the automatic 400 that
                // [ApiController] sends when model binding leaves the model state invalid. The
                // manager maps the exception to a result with an optional status code and a value,
                // so the 400, 412 and 500 responses documented above come from that mapping.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result carries no status code, 500 is used, so an exception the
                // manager does not classify still yields a server-error response carrying its
                // value. Every action in this controller ends with this same pair of lines.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método para atualizar uma peça na solicitação 
        /// <param name="peca"></param> SelPecaPaiInsereNaSelecaoModel
        /// </summary>
        [HttpPut("Atualizar")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizarPeca(SelPecaPaiInsereNaSelecaoModel peca)
        {
            try
            {
                // Any return value of the module call is discarded; the fixed success text is sent
                // only if the call completes without throwing.
                atendimentoOficinaModulo.AtualizarPeca(peca);
                return Ok("Peça atualizada com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método para excluir uma peça na solicitação 
        /// <param name="peca"></param> OfiPecaSolicitadaExcModel
        /// </summary>
        [HttpPost("Excluir")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirPeca(OfiPecaSolicitadaExcModel peca)
        {
            try
            {
                // Fresh PecItemEstoqueModulo and SelPecaPaiSelectionModulo instances are built for
                // each call and passed to the module as collaborators.
                var exclusaoModulo = new PecItemEstoqueModulo();
                var selecaoModulo = new SelPecaPaiSelectionModulo();
                // The trailing false is the only difference from ExcluirPecaSelecao, which passes
                // true. Both routes share the same body model, the same collaborators and the same
                // module method.
                atendimentoOficinaModulo.ExcluirOfiPecaSolicitada(peca,null, exclusaoModulo, selecaoModulo, false);
                // The interpolation inserts a fixed literal, so the reply is always the text "Item
                // excluído(s) com sucesso!" regardless of how many parts were removed.
                return Ok($"{"Item"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método para excluir uma peça na solicitação 
        /// <param name="peca"></param> OfiPecaSolicitadaExcModel
        /// </summary>
        [HttpPost("ExcluirPecaSelecao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirPecaSelecao(OfiPecaSolicitadaExcModel peca)
        {
            try
            {
                var exclusaoModulo = new PecItemEstoqueModulo();
                var selecaoModulo = new SelPecaPaiSelectionModulo();
                // Same call as the Excluir action, except that the final flag is true; that flag
                // is the only input that distinguishes this route's behaviour from Excluir.
                atendimentoOficinaModulo.ExcluirOfiPecaSolicitada(peca, null, exclusaoModulo, selecaoModulo, true);
                return Ok($"{"Item"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método para excluir todas as peças na solicitação 
        /// <param name="peca"></param> OfiPecaSolicitadaExcModel
        /// </summary>
        [HttpPost("ExcluirPecaPorSolicitacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirPecaPorSolicitacao(OfiPecaSolicitadaExcModel peca)
        {
            try
            {
                var exclusaoModulo = new PecItemEstoqueModulo();
                // Removal for a whole request passes only the stock-item module, with no selection
                // module, and the reply uses the plural literal "Itens".
                atendimentoOficinaModulo.ExcluirPecaPorSolicitacao(peca,null, exclusaoModulo);
                return Ok($"{"Itens"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método para alterar o valor na solicitação 
        /// <param name="peca"></param> OfiPecaSolicitadaAltModel
        /// </summary>
        [HttpPost("AlterarValor")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarValor(OfiPecaSolicitadaAltModel peca)
        {
            try
            {
                // The three collaborators, PecAnalisaDescontoIndividual, PecKitModulo and
                // PecItemEstoqueModulo, are created as interface-typed locals per request and
                // injected into AlterarValor. Whatever AlterarValor returns becomes the 200 body,
                // even though the declared success type is a string.
                IPecAnalisaDescontoIndividual pecAnalisaDescontoIndividual = new PecAnalisaDescontoIndividual();
                IPecKitModulo modulo = new PecKitModulo();
                IPecItemEstoqueModulo modelo = new PecItemEstoqueModulo();
                return Ok(atendimentoOficinaModulo.AlterarValor(peca, null, pecAnalisaDescontoIndividual, modulo, modelo));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método para trocar peça na solicitação 
        /// <param name="registro"></param> OfiPecaSolicitadaAltModel
        /// </summary>
        [HttpPost("TrocarPecaSolicitacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(OfiPecaSolicitadaModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiPecaSolicitadaModel> TrocarPecaSolicitacao(OfiPecaSolicitadaAltModel registro)
        {
            try
            {
                IPecItemEstoqueModulo modelo = new PecItemEstoqueModulo();
                // Only a stock-item module is supplied for the single-part swap. The module's
                // return value, documented as an OfiPecaSolicitadaModel, is sent as the body.
                return Ok(atendimentoOficinaModulo.TrocarPecaSolicitacao(registro, null, modelo));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método para trocar todas as peças da solicitação 
        /// <param name="registro"></param> OfiPecaSolicitadaAltModel
        /// </summary>
        [HttpPost("TrocarTodasPecasSolicitacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(OfiPecaSolicitadaModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiPecaSolicitadaModel> TrocarTodasPecasSolicitacao(OfiPecaSolicitadaAltModel registro)
        {
            try
            {
                IPecItemEstoqueModulo modelo = new PecItemEstoqueModulo();
                // Wired exactly like TrocarPecaSolicitacao, with the same body model and the same
                // single collaborator; only the module method called differs.
                return Ok(atendimentoOficinaModulo.TrocarTodasPecasSolicitacao(registro, null, modelo));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método para listar as peças de uma OS 
        /// <param name="Empresa"></param> int
        /// <param name="Revenda"></param> int
        /// <param name="Contato"></param> long
        /// <param name="NroSolicitacao"></param> int
        /// </summary>
        [HttpGet("ObterPecas/{Empresa}/{Revenda}/{Contato}/{NroSolicitacao}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<OfiPecaSolicitadaAtendimentoModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiPecaSolicitadaAtendimentoModel>> ObterPecas(int Empresa, int Revenda, long Contato, int NroSolicitacao)
        {
            try
            {
                // This read uses OfiPecaSolicitadaModulo instead of the shared field. The four
                // path segments map in order, so ObterPecas/1/2/300/4 gives Empresa 1, Revenda 2,
                // Contato 300 and NroSolicitacao 4. A segment that cannot be parsed as a number
                // makes the model state invalid, which [ApiController] answers with 400 before
                // this body runs.
                var ofiPecaModulo = new OfiPecaSolicitadaModulo();
                var ofiPecaSolicitadaModels = ofiPecaModulo.ObterOfiPecaSolicitadaPorSolicitacao(Empresa, Revenda, Contato, NroSolicitacao);
                return Ok(ofiPecaSolicitadaModels);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Each POST action from here on reads one request object from the body and builds its own
        /// AtendimentoOficinaModulo. All of them except GravaVendaPerdida return the module's
        /// result unchanged inside Ok.
        /// </summary>
        [HttpPost("BloquearDesbloquearPecas")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> BloquearDesbloquearPecas(BloquearDesbloquearPecasRequest request)
        {
            try
            {
                // A local instance is created even though the class field holds one, so this
                // action never shares a module object with the field.
                AtendimentoOficinaModulo modulo = new();
                return Ok(modulo.BloquearDesbloquearPecas(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Same pattern: the module decides what string comes back, and any rule violation reaches
        /// the client only through the exception mapping in the catch block.
        /// </summary>
        [HttpPost("AlterarMecanicoPeca")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarMecanicoPeca(AlterarMecanicoPecaRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                return Ok(modulo.AlterarMecanicoPeca(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The try block can only return 200. The documented 208 with a
        /// BeltaroDialogConfirmationModel can therefore come only from the status code the
        /// exception manager assigns.
        /// </summary>
        [HttpPost("TransfereTerceirosAlocado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> TransfereTerceirosAlocado(TransfereTerceirosAlocadoRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                return Ok(modulo.TransfereTerceirosAlocado(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Passes the whole AlterarNroSGPecasRequest to the module and returns its result as the
        /// body.
        /// </summary>
        [HttpPost("AlterarNroSGPecas")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarNroSGPecas(AlterarNroSGPecasRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                return Ok(modulo.AlterarNroSGPecas(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Unlike most neighbours, the success body is a structured MarcarPecaComoExternaResult
        /// rather than a string.
        /// </summary>
        [HttpPost("MarcarPecaComoExterna")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(MarcarPecaComoExternaResult))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MarcarPecaComoExternaResult> MarcarPecaComoExterna(MarcarPecaComoExternaRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                return Ok(modulo.MarcarPecaComoExterna(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The route is ExcluirPeca while the action is named ExcluirPecaOs. The earlier action
        /// named ExcluirPeca answers the route Excluir, so endpoints are identified by their route
        /// strings, not their method names.
        /// </summary>
        [HttpPost("ExcluirPeca")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ExcluirPecaResult))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ExcluirPecaResult> ExcluirPecaOs(ExcluirPecaRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                return Ok(modulo.ExcluirPeca(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The declared success type is void, and the action replies with an empty 200.
        /// </summary>
        [HttpPost("GravaVendaPerdida")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(void))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GravaVendaPerdida(GravaVendaPerdidaPecaRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                // Any value from GravaVendaPerdida is ignored; only the absence of an exception
                // decides success.
                modulo.GravaVendaPerdida(request);
                return Ok();
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Takes an ExcluirPecaBaseRequest and returns the module's result as the 200 body.
        /// </summary>
        [HttpPost("TerminaExcluirEVendaPerdidaPeca")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> TerminaExcluirEVendaPerdidaPeca(ExcluirPecaBaseRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                return Ok(modulo.TerminaExcluirEVendaPerdidaPeca(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// A GET whose route attribute is set separately from the verb. It is reached as
        /// Oficina/PecaSolicitada/RelatorioSeparacaoPecas followed by three numeric segments.
        /// </summary>
        [HttpGet]
        [Route("RelatorioSeparacaoPecas/{empresa}/{revenda}/{nroOs}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(byte[]))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RelatorioSeparacaoPecas(int empresa, int revenda, int nroOs)
        {
            try
            {

                var module = new RelatorioSeparacaoPecasModulo();
                // The three path values are passed in order, so RelatorioSeparacaoPecas/1/2/500
                // calls GeraRelatorio with empresa 1, revenda 2 and nroOs 500.
                var resultado = module.GeraRelatorio(empresa, revenda, nroOs);

                // Sent with content type application/pdf and a download name. Because of the
                // download name, the response carries a Content-Disposition attachment header with
                // RelatorioSeparacaoPecas.pdf as the file name.
                return File(resultado, "application/pdf", "RelatorioSeparacaoPecas.pdf");
            }

            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }

        /// <summary>
        /// Returns a DevolverPecaResult built by the module from the DevolverPecaRequest in the
        /// body.
        /// </summary>
        [HttpPost]
        [Route("DevolverPeca")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(DevolverPecaResult))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DevolverPecaResult> DevolverPeca(DevolverPecaRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                return Ok(modulo.DevolverPeca(request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Delegates TelaPecaShowRequest to the module and returns its TelaPecaShowResult
        /// unchanged.
        /// </summary>
        [HttpPost]
        [Route("TelaPecaShow")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(TelaPecaShowResult))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TelaPecaShowResult> TelaPecaShow(TelaPecaShowRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                return Ok(modulo.TelaPecaShow(request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// A GET with four path segments, read in the order empresa, revenda, contato,
        /// solicitacaoOrigem.
        /// </summary>
        [HttpGet]
        [Route("AlteraPecasSolicitacoesDisponiveis/{empresa}/{revenda}/{contato}/{solicitacaoOrigem}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(AlterarPecasOutrasSolicitacoes))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AlterarPecasOutrasSolicitacoes> AlteraPecasSolicitacoesDisponiveis(int empresa, int revenda, int contato, int solicitacaoOrigem)
        {
            try
            {
                var ofiSolicitacaoModulo = new OfiSolicitacaoModulo();
                // The lookup uses OfiSolicitacaoModulo, with solicitacaoOrigem passed last. Here
                // contato is bound as int, whereas ObterPecas binds its Contato as long.
                var pecas = ofiSolicitacaoModulo.SolicitacoesDisponiveisLista(empresa, revenda, contato, solicitacaoOrigem);

                return Ok(pecas);
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Moves parts to another request through a POST body of type
        /// AlterarPecasOutraSolicitacaoRequest.
        /// </summary>
        [HttpPost]
        [Route("AlteraPecaOutraSolicitacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(RentabilidadeInfoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraPecaOutraSolicitacao(AlterarPecasOutraSolicitacaoRequest request)
        {
            try
            {
                AtendimentoOficinaModulo modulo = new();
                // Whatever AlteraPecaOutraSolicitacao returns is wrapped in Ok as is and becomes
                // the response body.
                return Ok(modulo.AlteraPecaOutraSolicitacao(request));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
