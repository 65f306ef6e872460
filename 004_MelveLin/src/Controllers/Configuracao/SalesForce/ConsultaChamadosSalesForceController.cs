/*
 * Takes a POST at "SalesForce/ChamadosSalesForce", passes the request model to a new
 * ConsultaChamadosSalesForceModulo and returns its result with status 200.
 */
using MelveLin.DTO.Models.Configuracao.SalesForce;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Configuracao.SalesForce
{
    [Microsoft.AspNetCore.Mvc.Route("SalesForce")]
    [Microsoft.AspNetCore.Mvc.ApiController]
    public class ConsultaChamadosSalesForceController : Microsoft.AspNetCore.Mvc.ControllerBase
    {
        [Microsoft.AspNetCore.Mvc.AcceptVerbs("POST")]
        [Microsoft.AspNetCore.Mvc.Route("ChamadosSalesForce")]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(200, Type = typeof(string))]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(412, Type = typeof(string))]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Microsoft.AspNetCore.Mvc.ActionResult<string> ChamadosSalesForce([Microsoft.AspNetCore.Mvc.FromBody] ConsultaChamadosSalesForceModel model)
        {
            try
            {
                return Ok(new ConsultaChamadosSalesForceModulo().ConsultaChamadosSalesForce(model));
            }
            catch (System.Exception exception)
            {
                // Any exception goes to ExceptionManager, which chooses the status and body. A
                // result without a status code becomes 500.
                Microsoft.AspNetCore.Mvc.ObjectResult erros = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erros.StatusCode.GetValueOrDefault(500), erros.Value!);
            }
        }
    }
}
