/*
 * Exposes one POST endpoint. It reads the proposal id, company and dealership from request
 * headers, builds a DatamartVendaVeiculoModulo for that company and dealership, and returns with
 * 200 whatever EnviarVendaVeiculo yields for the proposal.
 */
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Obvavex.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Cherry
{
    [Route("Fabrica/CaoaObvavex")]
    [ApiController]
    public class DatamartVendaVeiculoController : ControllerBase
    {

        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("TrasmitirVendaVeiculo")]
        public ActionResult TrasmitirVendaVeiculo([FromHeader] string IdProposta, [FromHeader] string Empresa, [FromHeader] string Revenda)
        {
            try
            {
                DatamartVendaVeiculoModulo modulo = new DatamartVendaVeiculoModulo(Empresa, Revenda);
                return Ok(modulo.EnviarVendaVeiculo(IdProposta));
            }
            catch (System.Exception ex)
            {
                var objBeltaroErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The error model from ExceptionManager sets the status. When its StatusCode is
                // null the response falls back to 500, with the model's Value as the body.
                return StatusCode(objBeltaroErro.StatusCode ?? StatusCodes.Status500InternalServerError, objBeltaroErro.Value);
            }
        }
    }
}
