/*
 * Exposes one GET action that returns, as a 200 body, the link that
 * RaioXPortalModulo.ObterLinkRaioX produces for the company given in the route.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    public partial class IntegracaoRaioXController
    {
        [AcceptVerbs("GET")]
        [Route("ObterUrlPortalRaioX/{empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterUrlPortalRaioX(
            int empresa
            )
        {
            try
            {
                // The module is created on each call, and the empresa route segment is its only
                // input.
                RaioXPortalModulo portal = new RaioXPortalModulo();
                return Ok(portal.ObterLinkRaioX(empresa));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Errors map through RetornaMensagemDeErro, with 500 used when it gives no status
                // code; the declared 412 can only come from that path.
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
    }
}
