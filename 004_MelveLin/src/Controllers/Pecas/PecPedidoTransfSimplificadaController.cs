using MelveLin.Application.Pecas.TransfSimplificada;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.TransfSimplificada;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;

namespace MelveLin.Controllers.Pecas
{
    /// <summary>
    /// Every action here answers POST except Lista, which is GET; the listing endpoints take their
    /// filters and paging in the JSON body instead of the query string.
    /// </summary>
    [Route("Pecas/PecPedidoTransfSimplificada")]
    [ApiController]
    public class PecPedidoTransfSimplificadaController : ControllerBase
    {
        /// <summary>
        /// Both modules are created as fields, so each request gets fresh instances along with the
        /// controller; no state carries over between calls.
        /// </summary>
        PecPedidoTransfSimplificadaModulo modulo = new PecPedidoTransfSimplificadaModulo();
        TransferenciaSimplificadaModulo transferenciaSimplificadaModulo = new TransferenciaSimplificadaModulo();
        /// <summary>
        /// This constant is never read inside the class; the route the framework uses comes from
        /// the Route attribute above.
        /// </summary>
        private const string rota = "Pecas/PecPedidoTransfSimplificada";

        /// <summary>
        /// Obter as filiais que podem receber ou transferir peças.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /// <response code="200">Retorna a listagem de filiais de transferência</response>
        /// <response code="500">Ocorreu um erro inesperado. Para mais detalhes em relação ao erro acesse o troubleshooting.</response>
        [HttpPost("ObterFiliaisTransferencia")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<FiliaisTransferenciaResultado>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<SQLPaginacaoResultado<FiliaisTransferenciaResultado>> ObterFiliaisTransferencia([FromBody] SQLPaginacaoRequest<FiliaisTransferenciaFiltro, FiliaisTransferenciaDadosAdicionais> request)
        {
            try
            {
                return Ok(modulo.ObterFiliaisTransferencia(request));
            }
            catch (Exception ex)
            {
                var retornoMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // When the exception manager gives no status code, the reply falls back to 500 and
                // the body is whatever message value it built for the exception.
                return StatusCode(retornoMensagem.StatusCode ?? (int)HttpStatusCode.InternalServerError, retornoMensagem.Value);
            }
        }

        /// <summary>
        /// Retorna os códigos e descrições da lista fixa de STATUS SINCRO DE TRANSFERENCIAS.
        /// </summary>
        /// <param name="request">Filtros de pesquisa</param>
        /// <returns>Código e descrição</returns>
        /// <response code="200">Retorna os códigos e os textos da lista fixa de STATUS SINCRO DE TRANSFERENCIAS. </response>
        /// <response code="500">Ocorreu um erro inesperado. Para mais detalhes em relação ao erro acesse o troubleshooting.</response>
        [HttpPost, Route("ObterStatus")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<SelRegistroListaFixaModel>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<SQLPaginacaoResultado<SelRegistroListaFixaModel>> ObterStatus([FromBody] SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            try
            {
                // ObterStatus is called on the module type, not on the field, so this endpoint
                // keeps no per-request module state and reads the fixed status list.
                return Ok(PecPedidoTransfSimplificadaModulo.ObterStatus(request));
            }
            catch (Exception ex)
            {
                var retornoMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(retornoMensagem.StatusCode ?? (int)HttpStatusCode.InternalServerError, retornoMensagem.Value);
            }
        }

        /// <summary>
        /// Obter as transferências entre empresas.
        /// </summary>
        /// <param name="pFiltro">Filtros e dados de paginação.</param>
        /// <returns></returns>
        /// <response code="200">Retorna a listagem de transferências entre empresas</response>
        /// <response code="500">Ocorreu um erro inesperado. Para mais detalhes em relação ao erro acesse o troubleshooting.</response>
        [HttpPost("ObterPedidosTransferenciaSimplificada")]
        [ProducesResponseType(typeof(SQLPaginacaoResultado<PedidoTransferenciaSimplificadaModel>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<SQLPaginacaoResultado<PedidoTransferenciaSimplificadaModel>> ObterPedidosTransferenciaSimplificada([FromBody] SQLPaginacaoRequest<PedidoTransferenciaSimplificadaFiltro, PedidoTransferenciaSimplificadaDadosAdicionais> pFiltro)
        {
            try
            {
                // The paging wrapper carries filter and additional data separately; the module
                // gets the whole request so it can apply both along with page size and offset.
                return Ok(modulo.ObterPedidosTransferenciaSimplificada(pFiltro));
            }
            catch (Exception ex)
            {
                var retornoMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(retornoMensagem.StatusCode ?? (int)HttpStatusCode.InternalServerError, retornoMensagem.Value);
            }
        }

        /// <summary>
        /// Obter as transferências entre empresas agrupadas por empresa.
        /// </summary>
        /// <param name="pFiltro">Filtros e dados de paginação.</param>
        /// <returns></returns>
        /// <response code="200">Retorna a listagem de transferências entre empresas agrupadas por empresa</response>
        /// <response code="500">Ocorreu um erro inesperado. Para mais detalhes em relação ao erro acesse o troubleshooting.</response>
        [HttpPost("ObterPedidosPorFilialTransferenciaSimplificada")]
        [ProducesResponseType(typeof(IList<PedidoPorFilialTransferenciaSimplificadaModel>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<IList<PedidoPorFilialTransferenciaSimplificadaModel>> ObterPedidosPorFilialTransferenciaSimplificada(PedidoTransferenciaSimplificadaDadosAdicionais pFiltro)
        {
            // With no FromBody attribute, ApiController inference still binds this complex type
            // from the JSON body, so clients send the additional data object bare, not wrapped in
            // a paging request.
            try
            {
                return Ok(modulo.ObterPedidosPorFilialTransferenciaSimplificada(pFiltro));
            }
            catch (Exception ex)
            {
                var retornoMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(retornoMensagem.StatusCode ?? (int)HttpStatusCode.InternalServerError, retornoMensagem.Value);
            }
        }

        /// <summary>
        /// Rejeita uma transferência.
        /// </summary>
        /// <param name="request">Transferência Simplificada no status aberta que será rejeitada e motivo da rejeição.</param>
        /// <returns>Descritivo do processo.</returns>
        /// <response code="200">Transferência rejeitada.</response>
        /// <response code="500">Ocorreu um erro inesperado. Para mais detalhes em relação ao erro acesse o troubleshooting.</response>
        [HttpPost]
        [Route("RejeitarTransferenciaSimplificada")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<string> RejeitarTransferenciaSimplificada(RejeitarTransferenciaSimplificadaModel request)
        {
            try
            {
                // Rejection goes through the transfer module, not the order module; the string
                // returned is the description of the process and is sent back as a 200.
                return Ok(transferenciaSimplificadaModulo.RejeitarTransferenciaSimplificada(request));
            }
            catch (Exception ex)
            {
                var retornoMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(retornoMensagem.StatusCode ?? (int)HttpStatusCode.InternalServerError, retornoMensagem.Value);
            }
        }
        /// <summary>
        /// Cria um atendimento a partir de uma Transferência Simplificada.
        /// </summary>
        /// <param name="request">Transferência Simplificada com bindings do atendimento que será criado.</param>
        /// <returns>Id do atendimento criado.</returns>
        /// <response code="200">Id do atendimento criado.</response>
        /// <response code="500">Ocorreu um erro inesperado. Para mais detalhes em relação ao erro acesse o troubleshooting.</response>
        [HttpPost]
        [Route("CriarAtendimentoTransferencia")]
        [ProducesResponseType(typeof(long), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<long> CriarAtendimentoTransferencia(TransferenciaSimplificadaModel request)
        {
            try
            {
                // A 200 here carries the id of the new service order as a long; any failure inside
                // creation comes back through the catch below instead.
                return Ok(transferenciaSimplificadaModulo.CriarAtendimentoTransferencia(request));
            }
            catch (Exception ex)
            {
                var retornoMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(retornoMensagem.StatusCode ?? (int)HttpStatusCode.InternalServerError, retornoMensagem.Value);
            }
        }


        /// <summary>
        /// Obtém a lista de todos os registros de PEC_PEDIDO_TRANSF_SIMPLIFICADA sem filtros ou paginação.
        /// </summary>
        /// <returns>Lista de registros de PEC_PEDIDO_TRANSF_SIMPLIFICADA</returns>
        /// <response code="200">Retorna a lista de registros de PEC_PEDIDO_TRANSF_SIMPLIFICADA</response>
        /// <response code="412">Ocorreu um erro de negócio.</response>
        /// <response code="500">Ocorreu um erro inesperado. Para mais detalhes em relação ao erro acesse o troubleshooting.</response>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<PecPedidoTransfSimplificadaModel>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<List<PecPedidoTransfSimplificadaModel>> ListaRegistrosPecPedidoTransfSimplificada()
        {
            try
            {
                // An empty model is passed as the filter so that no field restricts the query and
                // every record comes back, without paging.
                return Ok(modulo.ObterListaPecPedidoTransfSimplificada(new PecPedidoTransfSimplificadaModel()));
            }
            catch (Exception ex)
            {
                var retornoMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(retornoMensagem.StatusCode ?? (int)HttpStatusCode.InternalServerError, retornoMensagem.Value);
            }
        }

        /// <summary>
        /// Recupera as informações de um(a) registro de PEC_PEDIDO_TRANSF_SIMPLIFICADA com base no identificador informado.
        /// </summary>
        /// <param name="Identificador">Chaves para recuperar um(a) registro de PEC_PEDIDO_TRANSF_SIMPLIFICADA</param>
        /// <returns>Registro de PEC_PEDIDO_TRANSF_SIMPLIFICADA</returns>
        /// <response code="200">Retorna o registro de PEC_PEDIDO_TRANSF_SIMPLIFICADA</response>
        /// <response code="412">Ocorreu um erro de negócio.</response>
        /// <response code="500">Ocorreu um erro inesperado. Para mais detalhes em relação ao erro acesse o troubleshooting.</response>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(PecPedidoTransfSimplificadaModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<PecPedidoTransfSimplificadaModel> ObtemRegistroPecPedidoTransfSimplificada([FromBody] PecPedidoTransfSimplificadaBaseModel Identificador)
        {
            try
            {
                // The identifier is a base model holding only the keys; a missing record or a
                // business rule failure is expected to come back through the catch, which the 412
                // response documents.
                return Ok(modulo.ObterRegistroPecPedidoTransfSimplificada(Identificador));
            }
            catch (Exception ex)
            {
                var retornoMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(retornoMensagem.StatusCode ?? (int)HttpStatusCode.InternalServerError, retornoMensagem.Value);
            }
        }
    }
}
