/*
 * Exposes two POST endpoints that build the ItensCurvaAJ report for a company and dealer taken
 * from the route. Each call creates a fresh ToyListaItensCurvaAJModulo and returns whatever its
 * GeraRelatorioItensCurvaAJ produces. The only difference between the two endpoints is the flag
 * passed: false on the Base64 route and true on the Byte route. Any exception is turned into a
 * status code and body by ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using Microsoft.AspNetCore.Mvc;


namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{
    [Route("Fabrica/Selrozo/Relatorios/ToyListaItensCurvaAJ")]
    [ApiController]    
    public class ToyListaItensCurvaAJController : ControllerBase
    {
        [HttpPost]
        [Route("GeraRelatorioItensCurvaAJBase64/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(ToyListaItensCurvaAJResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyListaItensCurvaAJResult> GeraRelatorioItensCurvaAJBase64(int Empresa, int Revenda)
        {
            try
            {
                // Empresa and Revenda go to the module constructor rather than to the report call,
                // so each module instance is bound to one company and dealer pair and lives only
                // for this request.
                var toyListaItensCurvaAJModulo = new ToyListaItensCurvaAJModulo(Empresa, Revenda);
                return Ok(toyListaItensCurvaAJModulo.GeraRelatorioItensCurvaAJ(false));
            }
            catch (Exception ex)
            {
                // When the mapped result carries no status code, 500 is used, so an unclassified
                // failure still reports as a server error.
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }

        [HttpPost]
        [Route("GeraRelatorioItensCurvaAJByte/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(ToyListaItensCurvaAJResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyListaItensCurvaAJResult> GeraRelatorioItensCurvaAJByte(int Empresa, int Revenda)
        {
            try
            {
                var toyListaItensCurvaAJModulo = new ToyListaItensCurvaAJModulo(Empresa, Revenda);
                // Same flow as the Base64 endpoint above; passing true is the only change.
                return Ok(toyListaItensCurvaAJModulo.GeraRelatorioItensCurvaAJ(true));
            }
            catch (Exception ex)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
            }
        }
    }
}
