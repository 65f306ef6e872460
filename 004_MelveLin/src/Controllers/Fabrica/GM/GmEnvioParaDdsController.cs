/*
 * Exposes two POST endpoints that each build a GmEnvioParaDdsModulo from the incoming request plus
 * a string naming the calling action, then return whatever the chosen send method produces inside
 * a 200 response. Both actions route any exception through ExceptionManager.RetornaMensagemDeErro,
 * so a failure reaches the client as an HTTP status and body rather than as a thrown exception.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.GM.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM;

[Route("FabricaGM/GMEnvioParaDDS")]
[ApiController]
public class GmEnvioParaDdsController : MelveLinControllerBase<GmEnvioParaDdsController>
{
    [HttpPost("Enviar")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(string))]
    public ActionResult<object> Enviar(GmEnvioParaDdsRequestModel request)
    {
        try
        {
            // A new module is built for each call, so the module instance is not shared between
            // requests.
            return Ok(new GmEnvioParaDdsModulo(request, "Enviar").EnviarRequisicao());
        }
        catch (Exception e)
        {
            var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            // When the error carries no status code, 500 is used: an error reporting 412 returns
            // 412 with its message, and one reporting null returns 500.
            return StatusCode(erro.StatusCode ?? 500, erro.Value);
        }
    }
    
    [HttpPost("EnviarBeltaroRequisicao")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(string))]
    public ActionResult<object> EnviarBeltaroRequisicao(GmEnvioParaDdsRequestModel request)
    {
        try
        {
            // This action passes "EnviarBeltaroRequisicao" to the module constructor and calls a
            // different send method with the same request model.
            return Ok(new GmEnvioParaDdsModulo(request, "EnviarBeltaroRequisicao").EnviarBeltaroRequisicao());
        }
        catch (Exception e)
        {
            var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            // Uses the same mapping as Enviar, where a null StatusCode falls back to 500.
            return StatusCode(erro.StatusCode ?? 500, erro.Value);
        }
    }
}
