/*
 * Exposes HTTP endpoints under OpenBanking/Pagamento that pass each request to a
 * FinPagamentoStoneModulo held in a field, or, for one lookup, to a GerRevendaModulo. They return
 * the module's result, or a fixed Portuguese success message, in a 200 response. The endpoints
 * cover listing, reading, inserting, updating and deleting payment records, listing pending ones,
 * lookups by Empresa and Revenda, and creating and processing payments and advances. Every action
 * shares one try/catch shape: any exception goes to ExceptionManager.RetornaMensagemDeErro, whose
 * result supplies the status code and body. The two delete actions look their target up first and
 * raise a 404 BeltaroException when that lookup returns null.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Responses.OpenBanking;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace MelveLin.Controllers.Financeiro.Titulos
{
    using Microsoft.AspNetCore.Mvc;
    using System.Net;
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    /// <summary>
    /// With ApiController, complex parameters such as FinTituloChaveModel are bound from the JSON
    /// body. A request whose model binding or validation fails, including an empty body or a
    /// non-numeric Empresa in the path, is answered with 400 before any action body runs.
    /// </summary>
    [ApiController]
    [Route("OpenBanking/Pagamento")]
    public class FinPagamentoStoneController : Controller
    {
        /// <summary>
        /// ASP.NET Core creates controllers per request by default, so each request gets its own
        /// module instance from this initializer. No module state is shared between requests
        /// through this field.
        /// </summary>
        readonly FinPagamentoStoneModulo _modulo = new FinPagamentoStoneModulo();

        [AcceptVerbs("POST")]
        [Route("ListarTodos")]
        [ProducesResponseType(typeof(FinPagamentoStoneModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.BadRequest)]
        public ActionResult<List<FinPagamentoStoneModel>> ListaTodosPagamentos(FinTituloChaveModel Filtro)
        {
            try
            {
                // The filter's records are returned exactly as the module builds them, with no
                // paging or reshaping here.
                return Ok(_modulo.SelecionaTodosPagamentos(Filtro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                // If the mapped error has no status code, GetValueOrDefault falls back to 500. A
                // BeltaroException raised with NotFound instead comes out as 404 with the error
                // model as the body, through the mechanism described in the comment inside
                // DeletaRegistro.
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ListarUm")]
        [ProducesResponseType(typeof(FinPagamentoStoneModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.BadRequest)]
        public ActionResult<FinPagamentoStoneModel> ListaUmPagamento(FinTituloChaveModel Filtro)
        {
            try
            {
                // Unlike DeletaPagamentoPorId, this action does not check for a null result, so a
                // filter that matches nothing does not produce a 404.
                return Ok(_modulo.SelecionaUmPagamento(Filtro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        /// <summary>
        /// The single-segment template takes the id from the path, e.g. GET
        /// OpenBanking/Pagamento/abc sets IdPagamento to "abc". Routes with two or more segments,
        /// such as ListarPendentes/{Empresa}, do not collide with it.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("{IdPagamento}")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.BadRequest)]
        public ActionResult<FinPagamentoStoneModel> SelecionaPagamentoPorId(string IdPagamento)
        {
            try
            {
                // With the default output formatters, an Ok wrapping null is sent as 204 No
                // Content. So an unknown id reaches the client as an empty response rather than a
                // 404.
                return Ok(_modulo.SelecionaPagamentoPorId(IdPagamento));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("Cria")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.BadRequest)]
        public ActionResult<string> InserePagamento(FinPagamentoStoneModel Registro)
        {
            try
            {
                // Insertion must finish without throwing before the success text is built. Any
                // failure skips the Ok and goes to the catch.
                _modulo.InserePagamento(Registro);
                // The format call yields "Registro inserido(a) com sucesso!". The inserted record
                // itself is not echoed back.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Registro"));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("Atualiza")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.BadRequest)]
        public ActionResult<string> AtualizaPagamento(FinPagamentoStoneModel Registro)
        {
            try
            {
                // The module decides which stored record the incoming one replaces. This action
                // only forwards the body.
                _modulo.AtualizaPagamento(Registro);
                // The format call yields "Registro alterado com sucesso!".
                return Ok(string.Format("{0} alterado com sucesso!", "Registro"));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("Deleta")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.NotFound)]
        public ActionResult<string> DeletaRegistro(FinTituloChaveModel Filtro)
        {
            try
            {
                // The existence check runs the same filter that the delete will use. The 404 is
                // raised only when the module returns null for it, and any other result lets the
                // delete go ahead.
                if (_modulo.SelecionaTodosPagamentos(Filtro) == null)
                {
                    // Thrown inside the try on purpose, so the catch below hands it to
                    // ExceptionManager, which turns the status code carried by BeltaroException
                    // into the HTTP response code.
                    throw new BeltaroException("Não encontrado", null, (int)HttpStatusCode.NotFound);
                }

                // The message embeds the count returned by DeletaPagamento. For example, a return
                // of 3 gives "3 registro(s) excluído(s)!", and 0 gives "0 registro(s)
                // excluído(s)!".
                return Ok(
                    $"{_modulo.DeletaPagamento(Filtro)} registro(s) excluído(s)!");
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        /// <summary>
        /// This path-based DELETE is separate from the POST Deleta route above, which takes a key
        /// filter in the body. It is the only DELETE verb in the controller.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("Deleta/{IdPagamento}")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.NotFound)]
        public ActionResult<string> DeletaPagamentoPorId(string IdPagamento)
        {
            try
            {
                // The loaded record serves only for the existence check below. Its fields are not
                // used by the delete itself.
                FinPagamentoStoneModel pagamento = _modulo.SelecionaPagamentoPorId(IdPagamento);

                if (pagamento == null)
                {
                    // As in DeletaRegistro, the throw sits inside the try, so the catch turns the
                    // NotFound code into a 404 response.
                    throw new BeltaroException("Não encontrado.", null, (int)HttpStatusCode.NotFound);
                }
                // The message embeds the count returned by DeletaPorId, e.g. "1 registro(s)
                // excluído(s)". Unlike the filter-based delete, it carries no trailing exclamation
                // mark.
                return Ok(
                    $"{_modulo.DeletaPorId(IdPagamento)} registro(s) excluído(s)");
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ListarPendentes/{Empresa}")]
        [ProducesResponseType(typeof(List<FinPagamentoStoneModel>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<List<FinPagamentoStoneModel>> ListaPendentes(int Empresa)
        {
            try
            {
                // Empresa comes from the path segment and is passed unchanged. The module chooses
                // which payments count as pending.
                return Ok(_modulo.ListasPendentes(Empresa));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("SelRegistroBanco/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(SelRegistro), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<SelRegistro> SelRegistroBanco(int Empresa, int Revenda)
        {
            try
            {
                // Both path values go straight to the module. The result is returned as the
                // SelRegistro it builds for that Empresa and Revenda pair.
                return Ok(_modulo.ObtemRegistroBancoStone(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroRevenda")]
        [ProducesResponseType(typeof(SelRegistro), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<SelRegistro> SelRegistroRevenda(GerRevendaModulo pFiltro)
        {
            try
            {
                // This endpoint does not use the shared _modulo field. It creates its own
                // GerRevendaModulo, and the body is bound to that same type to serve as the
                // filter.
                var modulo = new GerRevendaModulo();
                // The bound body is both the filter and the source of the MultiplaEscolha flag.
                // The second argument is fixed at 0 for every call.
                return Ok(modulo.SelRegistroGerRevenda(pFiltro, 0, pFiltro.MultiplaEscolha));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ListaDeGrupos/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<object>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<List<object>> ListaDeGrupos(int Empresa, int Revenda)
        {
            try
            {
                // The list is typed as objects, so its items are serialized with whatever shape
                // the module gives them.
                return Ok(_modulo.ListaDeGrupos(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ListaDeTransacoes/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<FinTransacaoModel>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<List<FinTransacaoModel>> ListaDeTransacoes(int Empresa, int Revenda)
        {
            try
            {
                // Transactions for the Empresa and Revenda pair are returned as the module
                // supplies them, with no filtering here.
                return Ok(_modulo.ListaDeTransacoes(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ProcessarPagamentos")]
        [ProducesResponseType(typeof(List<ProcessaPagamentoResponse>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<List<ProcessaPagamentoResponse>> ProcessarPagamentos(ProcessaPagamentoRequest Pagamento)
        {
            try
            {
                // The module's list of ProcessaPagamentoResponse items goes back unchanged. If the
                // module throws partway through, the catch replaces the whole response with the
                // mapped error.
                return Ok(_modulo.ProcessaPagamentos(Pagamento));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("BuscaDadosPagamentos")]
        [ProducesResponseType(typeof(List<PagamentoStoneDataModel>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<List<PagamentoStoneDataModel>> BuscaDadosPagamento(PagamentoStoneFiltroRequest Payload)
        {
            try
            {
                // The payload is the only filter applied. Matching PagamentoStoneDataModel records
                // come back as a list.
                return Ok(_modulo.BuscaDadosPagamentoStone(Payload));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SalvaDadosPagamento")]
        [ProducesResponseType(typeof(object), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<object> SalvaDadosPagamento(PagamentoStoneDataModel Payload)
        {
            try
            {
                // Any value produced by saving is not returned. A call that completes without
                // throwing always gets the same fixed confirmation text.
                _modulo.SalvaDadosPagamento(Payload);
                return Ok("Dados salvos com sucesso.");
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaMultiplosPagamentos")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult CriaPagamentos(CriaMultiplosPagamentoRequest Payload)
        {
            // The action returns a non-generic ActionResult. On success the client receives only
            // the confirmation string, never the created payments.
            try
            {
                 // The whole batch is handed to the module in one call. If it throws, the client
                 // sees only the mapped error, and this action does not report which payments were
                 // created.
                 _modulo.CriaMultiplosPagamentos(Payload);
                return Ok("Pagamentos criados com sucesso!");
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaPagamento")]
        [ProducesResponseType(typeof(FinPagamentoStoneModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<FinPagamentoStoneModel> CriaArmazenaBanco(StonePagamentoFiltroRequest Payload)
        {
            try
            {
                // The request is split into its TituloChave and OpenBankingRequest parts, which go
                // to the module as separate arguments. The FinPagamentoStoneModel it returns is
                // sent back to the caller.
                return Ok(_modulo.CriaArmazenaBanco(Payload.TituloChave, Payload.OpenBankingRequest));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaAdiantamento")]
        [ProducesResponseType(typeof(FinPixStoneModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<FinPixStoneModel> CriaAdiantamento(CriaAdiantamentoStoneBankingRequest Payload)
        {
            try
            {
                // The whole request is forwarded. The FinPixStoneModel the module builds for the
                // advance is returned as the response body.
                return Ok(_modulo.CriaAdiantamento(Payload));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), erro.Value);
            }
        }
    }
}
