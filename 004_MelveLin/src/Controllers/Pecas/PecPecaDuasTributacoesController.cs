/*
 * Exposes HTTP POST endpoints under one route prefix, each of which hands its request model to a
 * single module object and returns the module's result with status 200. Every action has the same
 * shape: it calls the module inside try, and on any exception lets
 * ExceptionManager.RetornaMensagemDeErro build the error body and status, falling back to 500. The
 * module field is the only state the actions share. Two actions add logic of their own: the cancel
 * action writes an error status through the module before replying, and the quantity check turns a
 * non-empty module message into an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;

namespace MelveLin.Controllers.Pecas
{
    /// <summary>
    /// This prefix combines with each action's Route, so the save action answers POST
    /// Pecas/PecPecaDuasTributacoes/GravaNotaPecPecaDuasTributacoes. With ApiController, an invalid
    /// model state produces a 400 response before an action body runs, so those failures never
    /// reach the try blocks below.
    /// </summary>
    [Route("Pecas/PecPecaDuasTributacoes")]
    [ApiController]
    public class PecPecaDuasTributacoesController : ControllerBase
    {
        /// <summary>
        /// The module is created together with the controller instance. ASP.NET Core creates a
        /// controller per request by default, so each request normally works with its own module.
        /// </summary>
        PecPecaDuasTributacoesModulo modulo = new PecPecaDuasTributacoesModulo();

        /// <summary>
        /// Atualiza valores dos itens da nota fiscal e cria/atualiza RPS caso seja necessário
        /// </summary>
        /// <param name="nota"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("GravaNotaPecPecaDuasTributacoes")]
        [ProducesResponseType(typeof(ResponseRetorno), 200)]
        [ProducesResponseType(typeof(void), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<ResponseRetorno> GravaNotaPecPecaDuasTributacoes(NotaFiscalRequestModel nota)
        {
            // The module call sits inside try so that any exception from saving, including one
            // thrown deep inside the module, becomes an HTTP response rather than escaping the
            // action.
            try
            {
                return Ok(
                    modulo.GravaNotaPecPecaDuasTributacoes(nota));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro returns an object whose StatusCode may be null and whose
                // Value becomes the response body. The same two lines close every action in this
                // controller.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // GetValueOrDefault(500) means a mapping without a status code still yields a
                // server error, while a mapped code such as 412 passes through unchanged.
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Verifica se a nota fiscal se já foi gerada caso esteja com o status L-Liberado
        /// </summary>
        /// <param name="nota"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("PermiteCancelarExcluirNotaPecPecaDuasTributacoes")]
        [ProducesResponseType(typeof(ResponseRetorno), 200)]
        [ProducesResponseType(typeof(void), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<ResponseRetorno> PermiteCancelarExcluirNotaPecPecaDuasTributacoes(NotaFiscalRequestModel nota)
        {
            try
            {
                // The module's answer on whether the note may be cancelled or deleted is returned
                // as the 200 body; the action adds no checks of its own.
                return Ok(
                    modulo.VerificaCancelarExcluirNotaPecPecaDuasTributacoes(nota));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Caso Bi-Tributação tenha um RPS e o retorno seja REPROVADO exclui o RPS e atualiza os itens da nota de acordo com ICMS
        /// </summary>
        /// <param name="nota"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("CancelaNotaPecPecaDuasTributacoes")]
        [ProducesResponseType(typeof(ResponseRetorno), 200)]
        [ProducesResponseType(typeof(void), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<ResponseRetorno> CancelaNotaPecPecaDuasTributacoes(NotaFiscalRequestModel nota)
        {
            // Unlike the other actions, this one does extra work in its catch block before mapping
            // the error.
            try
            {
                return Ok(
                    modulo.CancelaNotaPecPecaDuasTributacoes(nota));
            }
            catch (Exception ex)
            {
                // The status is written before the error is mapped, so the module receives the
                // note even though the cancel did not complete. If this call throws, the new
                // exception leaves the catch block, the mapping below is skipped, and the original
                // exception is not reported by this action.
                modulo.BitributacaoControleErros(nota, "P");

                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Exclui itens de notas de entrada caso retorne erro na Bi-Tributação
        /// </summary>
        /// <param name="notaEntrada"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("ExcluiNotaEntrada")]
        [ProducesResponseType(typeof(ResponseRetorno), 200)]
        [ProducesResponseType(typeof(void), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<ResponseRetorno> ExcluiNotaEntrada(NotaFiscalRequestModel notaEntrada)
        {
            try
            {
                // The parameter is named notaEntrada, but it is the same NotaFiscalRequestModel
                // type that the other note actions accept.
                return Ok(
                    modulo.ExcluiItensNotaEntrada(notaEntrada));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Valida se pode alterar a quantidade em bitributação
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("PermiteAlterarQuantidadeItemBiTributacao")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(void), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<bool> PermiteAlterarQuantidadeItemBiTributacao(PecPecaBalcaoChaveModel item)
        {
            try
            {
                // The result is not passed straight to Ok, because the module returns a string
                // message rather than the bool this endpoint declares.
                string validacao = modulo.PermiteAlterarQuantidadeItemBiTributacao(item);

                // The module reports a refused change as a non-empty message, not as an exception.
                // Throwing BeltaroException with 412 turns that message into a Precondition Failed
                // response. Only an empty string means the quantity may change, and only then is
                // true returned, so a caller never receives false.
                if (validacao != string.Empty)
                    throw new BeltaroException(validacao, "", null, 412, "", null);

                // This line is reached only when validacao is empty. The 412 path above goes
                // through the same catch block as any other error.
                return Ok(
                    true);
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Verifica se atendimento balcão permite inclução de itens de entrada
        /// </summary>
        /// <param name="transacao"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("BloqueiaInclusaoItensDevolucaoCompraAtendimentoBalcao")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(void), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<bool> BloqueiaInclusaoItensDevolucaoCompraAtendimentoBalcao(TransacaoAtendimentoBalcao transacao)
        {
            try
            {
                // Only Empresa, Revenda and TipoTransacao are read from the request and passed
                // positionally. The module's bool is returned as the body without change.
                return Ok(
                    modulo.BloqueiaInclusaoPecasDevolucaoAtendimentoBalcao(transacao.Empresa, transacao.Revenda, transacao.TipoTransacao));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Busca notas de entrada validando se itens são menores que a quantidade solicitada
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("BuscaNotasEntradaInclusaoItem")]
        [ProducesResponseType(typeof(List<ListaItensNotasEntrada>), 200)]
        [ProducesResponseType(typeof(void), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<List<ListaItensNotasEntrada>> BuscaNotasEntradaInclusaoItem(BuscaNotasItemDisponiveis item)
        {
            try
            {
                // The request is unpacked into seven arguments in a fixed order: company, dealer,
                // stock item, requested quantity, contact, remove-first flag and first-item
                // quantity. No names are bound, so any change to the module's parameter order must
                // be mirrored here.
                return Ok(
                    modulo.BuscaNotasEntradaInclusaoItem(item.Empresa, item.Revenda, item.ItemEstoque, item.QuantidadeSolicitada, item.Contato, item.RemovePrimeiroItem, item.QuantidadePrimeiroItemLista));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Consulta notas Bi-Tributação do controle e notas com erro
        /// </summary>
        /// <param name="filtros"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("ConsultaNotasBiTributacao")]
        [ProducesResponseType(typeof(List<ConsultaNotasBitributacaoRetorno>), 200)]
        [ProducesResponseType(typeof(void), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<List<ConsultaNotasBitributacaoRetorno>> ConsultaNotasBiTributacao(ConsultaNotasBitributacaoFiltro filtros)
        {
            try
            {
                // The filter object goes to the module unchanged, and the list the module returns
                // becomes the response body.
                return Ok(
                    modulo.ConsultaNotasBitributacao(filtros));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Seleciona nota Bi-Tributação com erro
        /// </summary>
        /// <param name="notaFiltro"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SelecionaNotaBiTributacoesPendetes")]
        [ProducesResponseType(typeof(ResponseRetorno), 200)]
        [ProducesResponseType(typeof(void), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<ResponseRetorno> SelecionaNotaBiTributacoesPendetes(NotaFiscalPendenteRequestModel notaFiltro)
        {
            try
            {
                // The endpoint keeps the spelling Pendetes in both its route and its method name,
                // so clients must call that exact path.
                return Ok(
                    modulo.SelecionaNotaBiTributacoesPendetes(notaFiltro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Altera status da Bi-Tributação nas notas de entrada e saída
        /// </summary>
        /// <param name="notaEntrada"></param>
        /// <param name="statusBiTributacao"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("BitributacaoControleErros")]
        [ProducesResponseType(typeof(ResponseRetorno), 200)]
        [ProducesResponseType(typeof(void), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<ResponseRetorno> BitributacaoControleErros(NotaFiscalRequestModel notaEntrada, string statusBiTributacao)
        {
            // With ApiController, notaEntrada binds from the request body, while the simple string
            // statusBiTributacao binds from the query string, for example POST
            // .../BitributacaoControleErros?statusBiTributacao=P. This is the same module call
            // that the cancel action makes in its catch block with the fixed value "P".
            try
            {
                return Ok(
                    modulo.BitributacaoControleErros(notaEntrada, statusBiTributacao));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// Reprocessa notas pendentes
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("ReprocessaNotasPendentes")]
        [ProducesResponseType(typeof(List<ResponseRetorno>), 200)]
        [ProducesResponseType(typeof(void), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<List<ResponseRetorno>> ReprocessaNotasPendentes(ReprocessaNFPendentesRequestModel filtro)
        {
            try
            {
                // All reprocessing runs inside this single request. If the module throws partway
                // through, the client receives the mapped error instead of the list, and the
                // response does not report any work finished before the failure.
                return Ok(
                    modulo.ReprocessaNotasPendentes(filtro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }
    }
}
