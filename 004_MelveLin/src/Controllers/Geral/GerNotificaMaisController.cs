/*
 * Serves NotificaMais notifications through three actions. One POST returns the pending
 * notifications for a posted NotificaMaisModel, another POST marks a notification as read, and a
 * GET returns a user's notifications by status, page by page. Each action creates a fresh module
 * and returns its result with 200. On an exception, it replies with the status and body from
 * ExceptionManager.RetornaMensagemDeErro, or with 500 when no status is set.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral
{
    /// <summary>
    /// The [controller] token resolves to the class name without its Controller suffix, so these
    /// routes start with GerNotificaMais.
    /// </summary>
    [Route("[controller]")]
    [ApiController]
    public class GerNotificaMaisController : ControllerBase
    {
        [HttpPost]
        [Route("NotificaMaisPendente")]
        [ProducesResponseType(typeof(List<NotificaMaisNotificacoes>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<NotificaMaisNotificacoes>> NotificaMaisPendente(NotificaMaisModel notificaMais)
        {
            try
            {
                return Ok(new GerNotificaMaisModulo().NotificaMaisPendente(notificaMais));
            }
            catch (Exception ex)
            {
                var statusCode = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(statusCode.StatusCode ?? 500, statusCode.Value);
            }
        }

        [HttpPost]
        [Route("MarcarNotificaComoLida")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> MarcarNotificaComoLida(string codigo, string codigoSistema)
        {
            try
            {
                return Ok(new GerNotificaMaisUsuarioModulo().MarcarComoLida(codigo, codigoSistema));
            }
            catch (Exception ex)
            {
                var statusCode = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(statusCode.StatusCode ?? 500, statusCode.Value);
            }
        }

        [HttpGet]
        [Route("ObterListaNotificacoes/{usuario}/{status}")]
        [ProducesResponseType(typeof(PaginacaoNotificaMais), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<PaginacaoNotificaMais> ObterListaNotificacoes(int usuario, string status,
            string codigoSistema, int numeroPagina = 0, int registrosPorPagina = 0)
        {
            try
            {
                return Ok(new GerNotificaMaisUsuarioModulo().
                    ObterListaNotifica(usuario, status, codigoSistema, numeroPagina, registrosPorPagina));
            }
            catch (Exception ex)
            {
                var statusCode = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(statusCode.StatusCode ?? 500, statusCode.Value);
            }
        }
    }
}
