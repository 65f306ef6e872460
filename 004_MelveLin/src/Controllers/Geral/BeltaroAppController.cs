/*
 * Serves one read-only endpoint, GET Geral/BeltaroApp/Lista. It builds a fresh BeltaroAppModel and
 * returns its IdentificadorBeltaroApp value with status 200, and any exception is passed to the
 * shared exception manager, which supplies both status and body.
 */
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/BeltaroApp")]
    [ApiController]
    public class BeltaroAppController : Controller
    {
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(IList<ListaSelectModel>))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaSelectModel>> IdentificadorBeltaroApp()
        {
            try
            {
                return Ok(new BeltaroAppModel().IdentificadorBeltaroApp);
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the manager's result carries no status code, 500 is used instead.
                return StatusCode(retorno.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), retorno.Value);
            }
        }
    }
}
