/*
 * Exposes one POST endpoint that takes an asynchronous return payload from the JSON body. It
 * forwards the payload to the module's GravarRetornoAssincrono and returns the resulting model
 * with status 200. Any exception is turned into a status and body by the shared exception manager.
 */
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.EFDReinf
{
    [Route("api/FatEFDReinfGravarRetornoAssincronoEFDReinf")]
    [ApiController]
    public class FatEFDReinfGravarRetornoAssincronoController : ControllerBase
    {
        [HttpPost]
        [Route("GravarRetornoAssincronoEFDReinf")]
        [ProducesResponseType(200, Type = typeof(FatEvtRetencoesFonteModel))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatEvtRetencoesFonteModel> GravarRetornoAssincronoEFDReinf([FromBody] FatEvtRetencoesFonteRequest request)
        {
            // A body that fails to bind or validate never reaches this block, because
            // ApiController answers 400 before the action runs.
            try
            {
                return Ok(_modulo.GravarRetornoAssincrono(request));
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// The module is created as a field initializer, and controllers are built per request by
        /// default, so each request gets its own module instance.
        /// </summary>
        private readonly FatEFDReinfGravarRetornoAssincronoFonteModulo _modulo = new();
    }
}
