/*
 * Exposes one GET endpoint that asks GalrarenModulo to send notes and returns the module's result
 * with 200. Any exception is passed to ExceptionManager, whose status code and body are returned,
 * falling back to 500 when it sets no code.
 */
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento;

[Route("Galraren")]
[ApiController]
public class GalrarenController : ControllerBase
{
    private readonly GalrarenModulo _modulo = new MelveLin.Faturamento.Modulos.GalrarenModulo();

    [HttpGet("IntegracaoGalraren")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult IntegracaoGalraren()
    {
        try
        {
            return Ok(_modulo.EnviaNotasParaGalraren());
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }
}
