/*
 * Exposes two POST actions that each pass the request body to a new
 * OfiAtendSintomasRennotiaModulo: one returns the data shown in the symptom grids, the other saves
 * the symptom form and returns a string. Both share the same error path, where
 * ExceptionManager.RetornaMensagemDeErro turns any exception into an ObjectResult whose status
 * code and value become the HTTP response. No state is kept between calls.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Oficina
{

    /// <summary>
    /// Classe controller de OfiAtendSintomasRennotia.
    /// </summary>
    [Route("Oficina/MntSintomasRennotia")]
    [ApiController]
    public class MntSintomasRennotiaController : ControllerBase
    {
        #region POST



        /// <summary>
        ///  Lista de informações que será exibida nas grids de Sintomas
        /// </summary>
        /// <param name="request">Objeto que representa a tabela OfiAtendSintomasRennotia no banco de dados.</param>
        [HttpPost]
        [Route("InicializaMenuSintomas")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(InicializaMenuSintomasResult))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaMenuSintomasResult> InicializaMenuSintomas(InicializaMenuSintomasRequest request)
        {
            // Every exception from the module is caught here, so errors always come back through
            // ExceptionManager's mapping and never escape the action.
            try
            {
                // A new module is built on every call, so nothing is shared between requests.
                return Ok(new OfiAtendSintomasRennotiaModulo().InicializaMenuSintomas(request));
            }
            catch (Exception ex)
            {
                // The ObjectResult comes from ExceptionManager; only its StatusCode and Value are
                // used.
                ObjectResult statusMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result carries no status code, 500 is used. For example, a
                // StatusCode of null with a message Value returns that message with status 500.
                return StatusCode(statusMessage.StatusCode ?? StatusCodes.Status500InternalServerError, statusMessage.Value);
            }
        }

        /// <summary>
        ///  Grava as informações preenchidas da tela de gravacao dos sintomas
        /// </summary>
        /// <param name="request">Objeto que representa a tabela OfiAtendSintomasRennotia no banco de dados.</param>
        [HttpPost]
        [Route("GravarMenuSintomas")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravarMenuSintomas(OfiAtendSintomasRennotiaModel request)
        {
            try
            {
                // The module's string result is returned unchanged with status 200.
                return Ok(new OfiAtendSintomasRennotiaModulo().GravarMenuSintomas(request));
            }
            catch (Exception ex)
            {
                // Same mapping as in InicializaMenuSintomas, with the same 500 fallback when no
                // status code is set.
                ObjectResult statusMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(statusMessage.StatusCode ?? StatusCodes.Status500InternalServerError, statusMessage.Value);

            }
        }


        #endregion



    }
}
