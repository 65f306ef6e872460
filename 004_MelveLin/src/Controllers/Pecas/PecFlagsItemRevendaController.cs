/*
 * Returns the flag rows for an item, looked up from the posted request model. The call is
 * delegated to the module field, and any exception becomes a status response through
 * ExceptionManager.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Pecas;

[Route(rota)]
[ApiController]
public class PecFlagsItemRevendaController : ControllerBase
{
    private const string rota = "Pecas/PecFlagsItemRevenda";

    private readonly PecFlagsItemRevendaModulo modulo = new();

    /// <summary>
    /// Resolves to Pecas/PecFlagsItemRevenda/GetFlagsItemRevendaByCodigo, and the request model is
    /// bound from the JSON body.
    /// </summary>
    [HttpPost("GetFlagsItemRevendaByCodigo")]
    [ProducesResponseType(typeof(List<PecFlagItemRevendaModel>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult<List<PecFlagItemRevendaModel>> GetFlagsItemRevendaByCodigo(GetPecFlagItemRevendaRequestModel request)
    {
        try
        {
            return Ok(modulo.GetFlagsItemRevendaByCodigo(request));
        }
        catch (Exception exception)
        {
            ObjectResult resultadoException = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

            // A null status code on the mapped result becomes 500.
            return StatusCode(resultadoException.StatusCode ?? StatusCodes.Status500InternalServerError, resultadoException.Value);
        }
    }
}
