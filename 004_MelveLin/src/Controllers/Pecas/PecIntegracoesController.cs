/*
 * Returns the integration lookup list for an empresa and revenda. The work is passed to the module
 * field, and any exception is turned into a status response.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas;

[Route(rota)]
[ApiController]
public class PecIntegracoesController : ControllerBase
{
    private const string rota = "Pecas/PecIntegracoes";

    private readonly PecIntegracoesModulo modulo = new();

    /// <summary>
    /// Full path is Pecas/PecIntegracoes/ObterListaLookUpIntegracoes/{empresa}/{revenda}, and both
    /// segments must parse as int.
    /// </summary>
    [HttpGet("ObterListaLookUpIntegracoes/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(List<PecIntegracoesLoockUpModel>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult<List<PecIntegracoesLoockUpModel>> ObterListaLookUpIntegracoes(int empresa, int revenda)
    {
        try
        {
            return Ok(modulo.ObterListaLookUpIntegracoes(empresa, revenda));
        }
        catch (Exception exception)
        {
            ObjectResult resultadoException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

            // The mapped result's status is used when present, otherwise 500.
            return StatusCode(resultadoException.StatusCode ?? StatusCodes.Status500InternalServerError, resultadoException.Value);

        }
    }
}
