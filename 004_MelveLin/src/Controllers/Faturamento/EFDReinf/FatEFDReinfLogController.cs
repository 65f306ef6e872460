/*
 * Groups four log endpoints that all delegate to one module field. The first GET exports the log,
 * the second GET reads its status, the PUT records a value taken from the route and the DELETE
 * clears the log. The controller keeps no state of its own between calls. Whatever the calls share
 * lives behind the module, and every action maps exceptions to a status and body through the
 * shared exception manager.
 */
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.EFDReinf
{
    /// <summary>
    /// [controller] resolves to FatEFDReinfLog, so the export call is GET
    /// api/FatEFDReinfLog/FatEFDReinfExportarLogController.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class FatEFDReinfLogController : ControllerBase
    {
        [HttpGet]
        [Route("FatEFDReinfExportarLogController")]
        [ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatEFDReinfRespostaResponse> ExportarLog()
        {
            try
            {
                return Ok(_modulo.ExportarLog());
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the manager's result has no status code, the ?? falls back to 500.
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        [HttpGet]
        [Route("FatEFDReinfConsultaLogController")]
        [ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatEFDReinfLogModel> ObterStatusLog()
        {
            try
            {
                return Ok(_modulo.ObterStatusLog());
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        [HttpPut]
        [Route("FatEFDReinfGravarLogController/{param}")]
        [ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatEFDReinfLogModel> GravarLog(string param)
        {
            try
            {
                // Unlike the two GET actions there is no Ok wrapper here, so the module's return
                // value reaches the client through the implicit conversion to ActionResult.
                return _modulo.GravarLog(param);
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        [HttpDelete]
        [Route("FatEFDReinfLimparLogController")]
        [ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatEFDReinfRespostaResponse> LimparLog()
        {
            try
            {
                // This result is also returned without Ok and relies on the same implicit
                // conversion as GravarLog.
                return _modulo.LimparLog();
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// All four actions share this single module instance, which lives only as long as the
        /// controller built for the current request.
        /// </summary>
        private readonly FatEFDReinfLogBaseModulo _modulo = new();
    }
}
