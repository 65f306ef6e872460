/*
 * Serves CRM visit records under CRM/RegistrosVisitas, with a POST search and a PUT that undoes a
 * deletion. Both actions use one RegistrosVisitasModulo field. They map exceptions through
 * ExceptionManager, using 500 when no status code is given.
 */
using System;
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM
{
    [Route("CRM/RegistrosVisitas")]
    [ApiController]
    public class RegistrosVisitasController : ControllerBase
    {
        private readonly RegistrosVisitasModulo registrosVisitasModulo = new RegistrosVisitasModulo();

        [AcceptVerbs("POST")]
        [Route("ProcurarRegistrosVisitas")]
        [ProducesResponseType(typeof(List<ListaResultadoConsultaRegistrosVisitas>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<ListaResultadoConsultaRegistrosVisitas>> ProcurarRegistrosVisitas(ProcurarRegistrosVisitasRequest request)
        {
            try
            {
                // Passes the posted request to the module unchanged, and whatever list it returns
                // is sent with 200.
                return Ok(registrosVisitasModulo.ProcurarRegistrosVisitas(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("DesfazerExclusao")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> DesfazerExclusao(ListaResultadoConsultaRegistrosVisitas request)
        {
            try
            {
                // The request body has the same type as a row of the search result, so a client
                // can send back a row it received from ProcurarRegistrosVisitas. The module's
                // string reply becomes the 200 body.
                return Ok(registrosVisitasModulo.DesfazerExclusao(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }
    }
}
