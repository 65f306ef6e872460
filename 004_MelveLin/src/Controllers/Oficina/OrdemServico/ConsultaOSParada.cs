/*
 * Exposes one POST endpoint that forwards a stopped-work-order query to the work-order module and
 * returns its list as 200. Any exception is turned into the status code and body chosen by the
 * exception manager, with 500 when that result names no status.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.OrdemServico
{
    [Route("Oficina/OrdemServico/ConsutaOSParada")]
    [ApiController]
    public class ConsultaOSParada : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request gets a new
        /// module instance from this initializer.
        /// </summary>
        OfiOrdemServicoModulo modulo = new OfiOrdemServicoModulo();

        [HttpPost]
        [Route("Consulta")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ConsultaOSParadasModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaOSParadasModel>> Consulta(ConsultaOSParadaRequest request)
        {
            try
            {
                // The request has no [FromBody], but [ApiController] binds a complex parameter
                // from the body anyway.
                return Ok(modulo.ConsultaOSParada(request));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(res.StatusCode ?? StatusCodes.Status500InternalServerError, res.Value);
            }
        }

    }
}
