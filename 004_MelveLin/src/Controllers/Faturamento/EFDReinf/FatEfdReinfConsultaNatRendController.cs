/*
 * Exposes one POST endpoint that reads a query from the JSON body. It passes the query to the
 * module's ConsultaNaturezaRendimento and returns the resulting list. Exceptions are converted by
 * the shared exception manager, which falls back to 500 when it gives no status.
 */
using MelveLin.DTO.Requests.Faturamento.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.EFDReinf
{
    [Route("api/FatEfdReinfConsultaNatRendController")]
    [ApiController]
    public class FatEfdReinfConsultaNatRendController : ControllerBase
    {
        [HttpPost]
        [Route("ConsultaNaturezaRendimento")]
        [ProducesResponseType(200, Type = typeof(FatEFDReinfRespostaResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatEfdReinfConsultaNatRendResponse>> ConsultaNaturezaRendimento([FromBody] FatEfdReinfConsultaNatRendRequest param)
        {
            try
            {
                // This returns without Ok and relies on the implicit conversion to
                // ActionResult<List<...>> to send the success response.
                return _modulo.ConsultaNaturezaRendimento(param);
            }
            catch (Exception ex)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode ?? 500, response.Value);
            }
        }

        /// <summary>
        /// This is the only controller here whose module field is public, but it is still created
        /// anew with each controller instance.
        /// </summary>
        public readonly FatEfdReinfConsultaNatRendModulo _modulo = new();
    }
}
