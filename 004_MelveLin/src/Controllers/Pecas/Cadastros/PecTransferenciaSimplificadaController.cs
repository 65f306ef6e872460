/*
 * Exposes HTTP endpoints that list, add, change and delete simplified-transfer entries, plus two
 * lookup endpoints for branch and payment-method selection. Each action passes its inputs straight
 * to a module and answers 200 with the module's result or with a fixed confirmation text. Every
 * action catches any exception and hands it to ExceptionManager.RetornaMensagemDeErro, whose
 * status code and value become the response. The only state is the module field, which is created
 * again with each controller instance.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro/TransferenciaSimplificada")]
    [ApiController]
    public class PecTransferenciaSimplificadaController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core builds a new controller for each request by default, so each request gets
        /// its own module instance and no requests share this field.
        /// </summary>
        private readonly PecTransferenciaSimplificadaModulo TransfSimplificadaModulo = new PecTransferenciaSimplificadaModulo();

        [HttpGet]
        [Route("ObterLista/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<PecTransferenciaSimplificadaResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecTransferenciaSimplificadaResponse>> ObterPecTransfSimplificada(int empresa, int revenda)
        {
            try
            {
                // The list comes directly from the module for the empresa and revenda route
                // values, so an empty list is still answered with 200.
                return Ok(TransfSimplificadaModulo.ObterParamPecTransfSimplificada(empresa, revenda));
            }
            catch (Exception e)
            {
                // The returned object carries both the status code and the body for the error
                // response.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // If the error result has no status code, 500 is used. For example, StatusCode
                // null with Value "x" becomes a 500 response whose body is "x".
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("Adicionar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AdicionarPecTransfSimplificada(PecTransferenciaSimplificadaRequest request)
        {
            try
            {
                TransfSimplificadaModulo.PostPecTransSimplificada(request);
                // The module call returns nothing, so this fixed text only means the call did not
                // throw.
                return Ok("Filial incluída com sucesso.");
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpDelete]
        [Route("Delete/{id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletePecTransfSimplificada(int id)
        {
            try
            {
                // Under ApiController, an id that cannot bind to int is rejected with an automatic
                // 400 before this body runs.
                TransfSimplificadaModulo.DeletePecTransfSimplificada(id);
                return Ok("Filial excluída com sucesso.");
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPut]
        [Route("Alterar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarPecTransfSimplificada(PecTransferenciaSimplificadaRequest request)
        {
            try
            {
                // Like Adicionar, this forwards the body without checking it here and relies on
                // the module to reject bad input by throwing.
                TransfSimplificadaModulo.PutPecTransSimplificada(request);
                return Ok("Filial Alterada com sucesso.");
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroFiliais")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFiliais(GerRevendaModulo pFiltro)
        {
            try
            {
                // The request body is bound to a GerRevendaModulo and used as the filter, while a
                // separate new GerRevendaModulo runs the query with the fixed arguments 1 and
                // false.
                var pSelRegistroGerRevenda = new GerRevendaModulo().SelRegistroGerRevenda(pFiltro, 1, false);
                return Ok(pSelRegistroGerRevenda);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroFormaPagamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<SelRegistroListaFixaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<SelRegistroListaFixaModel>> SelRegistroFormaPagamento(ObterSelRegistroFormaPagamentoRequest request)
        {
            try
            {
                // The second argument is always null in this call, so the request object is the
                // only input this endpoint supplies.
                var pSelRegistroFormaPagamento = new FormasPagamentoModulo().ObterSelRegistroFormaPagamento(request, null);
                return Ok(pSelRegistroFormaPagamento);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
