/*
 * Exposes three POST endpoints under Oficina/Gestao/ControleDeQualidade. Each one hands its
 * request body to a quality-control module held in a field and returns that module's result as
 * 200. Each action wraps the call in the same try/catch. Any exception is turned into a result by
 * the exception helper, and that result's status code, or 500 when it carries none, is sent back
 * with its value. The two rework endpoints share one request type; the double-click endpoint takes
 * its own.
 */
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo.Gestao;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Gestao
{
    /// <summary>
    /// ApiController makes the complex parameters bind from the JSON body and answers invalid model
    /// state with 400 before any action runs.
    /// </summary>
    [ApiController]
    [Route("Oficina/Gestao/ControleDeQualidade")]
    public class GestaoControleQualidadeController : Controller
    {
        /// <summary>
        /// A new module is built with each controller instance, and ASP.NET Core creates a
        /// controller per request by default, so module state does not carry across requests.
        /// </summary>
        readonly GestaoControleQualidadeModulo modulo = new GestaoControleQualidadeModulo();

        [HttpPost]
        [Route("PreparaIndiceRetrabalho")]
        [ProducesResponseType(typeof(ResultadoIndiceTrabalho), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ResultadoIndiceTrabalho> PreparaIndiceRetrabalho(RequestIncidenciaRetrabalho request)
        {
            try
            {
                return Ok(modulo.PreparaIndiceRetrabalho(request));
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) covers a helper result without a status code: a null
                // StatusCode becomes 500, while a set 404 stays 404.
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }

        /// <summary>
        /// The route segment GraficoIncidenciaRetrabalho differs from the action name, so clients
        /// must call the route name.
        /// </summary>
        [HttpPost]
        [Route("GraficoIncidenciaRetrabalho")]
        [ProducesResponseType(typeof(GraficoIndicesRetrabalho), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<GraficoIndicesRetrabalho> PreparaMotivosIncidenciaRetrabalho(RequestIncidenciaRetrabalho request)
        {
            try
            {
                return Ok(modulo.PreparaMotivosIncidenciaRetrabalho(request));
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }

        [HttpPost]
        [Route("RetornaDuploClique")]
        [ProducesResponseType(typeof(List<RetornaDuploClique>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RetornaDuploClique>> RetornaDuploClique(RequestDuploClique request)
        {
            try
            {
                return Ok(modulo.RetornaDuploClique(request));
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }
    }
}
