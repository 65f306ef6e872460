/*
 * Routes requests under the controller's name to HumanusModulo: a POST imports a movimento and a
 * DELETE removes one, each scoped by empresa and revenda from the path. Both return the module's
 * string with 200. Any exception goes to ExceptionManager, and its status code is used, or 500
 * when it has none.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Services;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento;

[Route("[controller]")]
[ApiController]
public class HumanusController : ControllerBase
{
    public HumanusModulo modulo = new HumanusModulo();
    [HttpPost("ImportarMovimento/{empresa}/{revenda}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> ImportarMovimento(ImportarMovimentoInputModel importarMovimento, int empresa, int revenda)
    {
        try
        {
            return Ok(modulo.ImportarMovimento(importarMovimento, empresa, revenda));
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }
    
    /// <summary>
    /// The ExcluirMovimento model is a complex type, so under ApiController it is read from the
    /// request body even on this DELETE.
    /// </summary>
    [HttpDelete("ExcluirMovimento/{empresa}/{revenda}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> ExcluirMovimento(ExcluirMovimento excluirMovimento, int empresa, int revenda)
    {
        try
        {
            return Ok(modulo.ExcluirMovimento(excluirMovimento, empresa, revenda));
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }
}
