/*
 * Routes boutique stock-transfer requests to several module classes: it searches stock, starts a
 * transfer, inserts and cancels items, transfers them, reads details and item movements, and
 * renders a PDF report. Each action creates a fresh module object for that call, and the
 * controller holds no fields, so no state survives between requests. A success returns the
 * module's result, or fixed text, as a 200 response. Any exception goes through
 * ExceptionManager.RetornaMensagemDeErro, whose status code (500 when it has none) and value form
 * the error response. The 208 and 412 types declared on most actions can arise only from that
 * mapping, because every success path returns 200.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas
{
    /// <summary>
    /// Prefix for every action here, so the search is POST
    /// Pecas/Transacoes/TransferenciaEstoqueBoutique/PesquisaEstoqueButique.
    /// </summary>
    [Route("Pecas/Transacoes/TransferenciaEstoqueBoutique")]
    [ApiController]
    public class PecTransferenciaEstoqueBoutiqueController : ControllerBase
    {
        /// <summary>
        /// AcceptVerbs("POST") limits the action to POST in the same way HttpPost does, which lets
        /// the search filter object travel in the request body rather than in the URL.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("PesquisaEstoqueButique")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ResponsePesquisaEstoqueBotique>))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ResponsePesquisaEstoqueBotique>> PesquisaEstoqueButique([FromBody] RequestPesquisaEstoqueBotique Request)
        {
            try
            {
                // A new PecBoutiqueCapaModulo is built per call, and the list it returns is sent
                // back unchanged as the 200 body.
                return Ok(new PecBoutiqueCapaModulo().PesquisaEstoqueButique(Request));
            }
            catch (Exception BeltaroEx)
            {
                // Every catch in this controller repeats this mapping: the exception becomes a
                // result whose StatusCode, such as 412, is kept when set and becomes 500 when
                // unset, and whose Value becomes the response body.
                var BadRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(BeltaroEx);
                return StatusCode(BadRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), BadRequest.Value);
            }
        }

        /// <summary>
        /// Request and response share the InsertTrasferenciaModel type, so the client receives a
        /// model of the same shape it posted, as returned by the module.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("IniciarTrasferencia")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(InsertTrasferenciaModel))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InsertTrasferenciaModel> IniciarTrasferencia([FromBody] InsertTrasferenciaModel Request)
        {
            try
            {
                return Ok(new PecBoutiqueCapaModulo().IniciarTrasferencia(Request));
            }
            catch (Exception BeltaroEx)
            {
                var BadRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(BeltaroEx);
                return StatusCode(BadRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), BadRequest.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InsereBoutiqueItem")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InsereBoutiqueItem([FromBody] RequestInsereBoutiqueItem Request)
        {
            try
            {
                // The module call's return value, if any, is not used; success is signalled only
                // by reaching the fixed text below without an exception.
                new PecBoutiqueItemModulo().InsereBoutiqueItem(Request);

                return Ok("Inserido com Sucesso");
            }
            catch (Exception BeltaroEx)
            {
                var BadRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(BeltaroEx);
                return StatusCode(BadRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), BadRequest.Value);
            }
        }

        /// <summary>
        /// Like IniciarTrasferencia, the response reuses the request type RequestInsereItem.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("InserirItem")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(RequestInsereItem))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RequestInsereItem> InserirItem([FromBody] RequestInsereItem Request)
        {
            try
            {
                return Ok(new PecBoutiqueItemModulo().InserirItem(Request));
            }
            catch (Exception BeltaroEx)
            {
                var BadRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(BeltaroEx);
                return StatusCode(BadRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), BadRequest.Value);
            }
        }

        /// <summary>
        /// The itens value arrives as one route segment string and is passed to
        /// PecItemEstoqueModulo without parsing, so its format is whatever that module reads; as a
        /// single segment it cannot contain an unencoded slash.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetTabeladeItensSelecionados/{empresa}/{revenda}/{itens}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ResponseTabelaItensSelecionados>))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ResponseTabelaItensSelecionados>> GetTabeladeItensSelecionados(int empresa, int revenda, string itens)
        {
            try
            {
                return Ok(new PecItemEstoqueModulo().GetTabeladeItensSelecionados(empresa, revenda, itens));
            }
            catch (Exception BeltaroEx)
            {
                var BadRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(BeltaroEx);
                return StatusCode(BadRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), BadRequest.Value);
            }
        }

        /// <summary>
        /// itemEstoque stays a string while empresa and revenda are ints; for example, GET
        /// .../GetBuscaPecas/1/2/ABC binds empresa 1, revenda 2 and itemEstoque "ABC".
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetBuscaPecas/{empresa}/{revenda}/{itemEstoque}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ResponseBuscaPecas>))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ResponseBuscaPecas>> GetBuscaPecas(int empresa, int revenda, string itemEstoque)
        {
            try
            {
                return Ok(new PecTabelaPrecoItemModulo().GetBuscaPecas(empresa, revenda, itemEstoque));
            }
            catch (Exception BeltaroEx)
            {
                var BadRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(BeltaroEx);
                return StatusCode(BadRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), BadRequest.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("TrasferirItens")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> TrasferirItens([FromBody] RequestTransferirItens request)
        {
            try
            {
                // Uses the same module class as the search and start actions; as with
                // InsereBoutiqueItem, the response reports only that no exception was thrown.
                new PecBoutiqueCapaModulo().TrasferirItens(request);

                return Ok("Transferido com Sucesso");
            }
            catch (Exception BeltaroEx)
            {
                var BadRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(BeltaroEx);
                return StatusCode(BadRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), BadRequest.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CancelaInclusao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CancelaInclusao([FromBody] List<RequestInsereItem> request)
        {
            try
            {
                // The whole body list, bound from a JSON array, goes to the module in one call; an
                // empty array reaches it as an empty list.
                new PecBoutiqueItemModulo().CancelaInclusao(request);

                return Ok("Cancelado com Sucesso");
            }
            catch (Exception BeltaroEx)
            {
                var BadRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(BeltaroEx);
                return StatusCode(BadRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), BadRequest.Value);
            }
        }

        /// <summary>
        /// The ResponseDetalhamento result is the same type that ImprimirRelatorio accepts in its
        /// body, so a client can post the detail it reads here back to get the PDF.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetDetalhamentoBoutique/{empresa}/{revenda}/{documento}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponseDetalhamento))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResponseDetalhamento> GetDetalhamentoBoutique(int empresa, int revenda, int documento)
        {
            try
            {
                return Ok(new PecBoutiqueItemModulo().GetDetalhamentoBoutique(empresa, revenda, documento));
            }
            catch (Exception BeltaroEx)
            {
                var BadRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(BeltaroEx);
                return StatusCode(BadRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), BadRequest.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("BuscaMovItem/{empresa}/{revenda}/{itemEstoquePub}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ResponseAnalizeMovimentacao))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResponseAnalizeMovimentacao> BuscaMovItem(int empresa, int revenda, string itemEstoquePub)
        {
            try
            {
                // itemEstoquePub stays a string and is handed to PecItemRevendaModulo together
                // with empresa and revenda.
                return Ok(new PecItemRevendaModulo().BuscaMovItem(empresa, revenda, itemEstoquePub));
            }
            catch (Exception BeltaroEx)
            {
                var BadRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(BeltaroEx);
                return StatusCode(BadRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), BadRequest.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("SelregPecasTransferencia/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelregPecasTransferencia(int empresa, int revenda)
        {
            try
            {
                // Returns a SelRegistro from MelveLin.Utils.CNPComponentes, built by
                // PecTabelaPrecoItemModulo for the given empresa and revenda.
                return Ok(new PecTabelaPrecoItemModulo().SelregPecasTransferencia(empresa, revenda));
            }
            catch (Exception BeltaroEx)
            {
                var BadRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(BeltaroEx);
                return StatusCode(BadRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), BadRequest.Value);
            }
        }

        /// <summary>
        /// The route values bind to the capitalised Empresa and Revenda parameters because route
        /// binding ignores case; only 200 and 500 are declared for this action.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ImprimirRelatorio/{Empresa}/{Revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(byte[]))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> ImprimirRelatorio(int Empresa, int Revenda, [FromBody] ResponseDetalhamento Model)
        {
            try
            {
                // The report module receives all its inputs through its constructor, so
                // GeraRelatorio runs on a fully set-up instance and returns the bytes sent below.
                var dados = new RelatorioTransferenciaEstoqueBoutiquemModulo(Empresa, Revenda, Model).GeraRelatorio();

                // File sends the bytes as application/pdf with a download name. The format string
                // itself starts with a hyphen, so the name follows
                // TrasnferenciaEstoqueBoutique--yyyyMMdd-HHmmss.pdf, using the server's local time
                // from DateTime.Now.
                return File(dados, "application/pdf", $"TrasnferenciaEstoqueBoutique-{DateTime.Now:-yyyyMMdd-HHmmss}.pdf");
            }
            catch (Exception Ex)
            {
                var BadRequest = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                return StatusCode(BadRequest.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), BadRequest.Value);
            }
        }
    }
}
