/*
 * Exposes read, create and update endpoints for a Reshop registration tied to a company and
 * reseller, each delegating to a new GerCadastroReshopModulo. Create and update await the module
 * and reply with a fixed confirmation string, while read returns the module's model. Exceptions
 * inside each try become a status code and body through ExceptionManager.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Geral.Cadastros;

using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

[Route("Geral/Cadastros/CadastrosReshop")]
[ApiController]
public class GerCadastroReshopController : ControllerBase
{
    /// <summary>
    /// The route parameters have no type constraint, so a non-numeric segment still matches this
    /// route but fails binding to Int32. [ApiController] answers that with an automatic 400, not a
    /// 404.
    /// </summary>
    [Route("ObterCadastroReshop/{Empresa}/{Revenda}")]
    [AcceptVerbs("GET")]
    [ProducesResponseType(200, Type = typeof(GerCadastroReshopModel))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<GerCadastroReshopModel> ObtemCadastro(Int32 Empresa, Int32 Revenda)
    {
        // The module is built before the try, so an exception from its constructor skips the
        // ExceptionManager mapping below and propagates out of the action.
        GerCadastroReshopModulo ObtemCadastro = new GerCadastroReshopModulo();

        try
        {
            return Ok(ObtemCadastro.ObterCadastroReshop(Empresa, Revenda));
        }
        catch (Exception ex)
        {
            ObjectResult exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    [Route("RealizaCadastroReshop")]
    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(String))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public async Task<ActionResult> RealizaCadastroReshop(GerCadastroReshopModel Payload)
    {
        GerCadastroReshopModulo GerCadastroReshopModulo = new GerCadastroReshopModulo();

        try
        {
            // Awaiting inside the try lets faults from the asynchronous call reach the catch. The
            // success text is sent only after the task completes without error.
            await GerCadastroReshopModulo.RealizaCadastroReshop(Payload);
            return Ok("Cadastro realizado com sucesso!");
        }
        catch (Exception ex)
        {
            ObjectResult exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    [Route("AtualizaCadastroReshop")]
    [AcceptVerbs("PUT")]
    [ProducesResponseType(200, Type = typeof(String))]
    [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public async Task<ActionResult> AtualizaCadastroReshop(GerCadastroReshopModel Payload)
    {
        GerCadastroReshopModulo GerCadastroReshopModulo = new GerCadastroReshopModulo();

        try
        {
            await GerCadastroReshopModulo.AtualizaCadastroReshop(Payload);
            return Ok("Cadastro atualizado com sucesso!");
        }
        catch (Exception ex)
        {
            ObjectResult exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }
}
