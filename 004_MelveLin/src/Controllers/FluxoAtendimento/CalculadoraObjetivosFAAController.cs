/*
 * Exposes one POST action that hands the posted CalculadoraObjtENtrada to a new
 * CalculadoraObjetivoModulo and returns its FAACalculadoraObjetivos result with 200. Exceptions
 * are turned into a status code and body by ExceptionManager, defaulting to 500.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Modulos.CRM;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Net;


namespace MelveLin.Controllers.FluxoAtendimento
{
    [ApiController]
    [Route("FluxoAtendimento/DealerQualification")]
    public class CalculadoraObjetivosFAAController : ControllerBase
    {

        [AcceptVerbs("POST")]
        [Route("CalculadoraObjetivo")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(CalculadoraObjetivoFAAModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CalculadoraObjetivoFAAModel> CalculadoraObjetivosResult(CalculadoraObjtENtrada pFiltro)
        {
            try
            {
                // Creating the module inside the try means a failing constructor is also mapped to
                // an error response, and no module state outlives the call.
                CalculadoraObjetivoModulo calculadora = new CalculadoraObjetivoModulo();
                return Ok(calculadora.FAACalculadoraObjetivos(pFiltro));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? (int)HttpStatusCode.InternalServerError, error.Value);
            }
        }
    }
}
