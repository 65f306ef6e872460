/*
 * Serves the inventory divergence HTTP endpoints: a GET for configuration keyed by empresa,
 * revenda and usuario, a POST that returns divergence rows for the posted parameters, and a POST
 * that returns a PDF report. The first two delegate to the shared module field; the report
 * endpoint builds its own report module on each call. Every endpoint catches any exception and
 * turns it into a status response through ExceptionManager.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas;

[Route(rota)]
[ApiController]
public class PecDivergenciasInventarioController : ControllerBase
{
    private const string rota = "Pecas/Inventario/Listagens/Divergencias";

    /// <summary>
    /// ASP.NET Core creates controllers per request by default, so each request gets a fresh module
    /// instance.
    /// </summary>
    private readonly PecDivergenciasInventarioModulo modulo = new();

    [HttpGet("Configuracao/{empresa}/{revenda}/{usuario}")]
    [ProducesResponseType(typeof(PecConfiguracaoDivergenciaInventarioModel), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult<PecConfiguracaoDivergenciaInventarioModel> ObterConfiguracaoDivergenciasInventario(int empresa, int revenda, int usuario)
    {
        try
        {
            return Ok(modulo.ObterConfiguracaoDivergenciasInventario(empresa, revenda, usuario));
        }
        catch (Exception exception)
        {
            ObjectResult resultadoException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

            // The mapped result may carry no status code; 500 is used then, and its Value becomes
            // the body unchanged.
            return StatusCode(resultadoException.StatusCode ?? StatusCodes.Status500InternalServerError, resultadoException.Value);

        }
    }


    /// <summary>
    /// No template here, so this action answers POSTs to the controller's base route, and
    /// [ApiController] binds the complex parameter from the request body.
    /// </summary>
    [HttpPost]
    [ProducesResponseType(typeof(List<PecDivergenciasInventarioModel>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
    [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult<List<PecDivergenciasInventarioModel>> ObterListaDivergenciasInventario(PecParametrosDivergenciasInventarioModel parametros)
    {
        try
        {
            return Ok(modulo.ObterListaDivergenciasInventario(parametros));
        }
        catch (Exception exception)
        {
            ObjectResult resultadoException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

            return StatusCode(resultadoException.StatusCode ?? StatusCodes.Status500InternalServerError, resultadoException.Value);

        }
    }


    [HttpPost("ImprimirRelatorio/{usuario}")]
    [ProducesResponseType(typeof(byte[]), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
    [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    public ActionResult<byte[]> ImprimirRelatorioDivergenciasInventario(PecParametrosDivergenciasInventarioModel parametros, int usuario)
    {
        try
        {
            // Built per request from the same body parameters plus the route usuario, rather than
            // reusing the shared module field.
            var relatorioModulo = new RelatorioPecDivergenciasInventarioModulo(parametros, usuario);

            byte[] bytes = relatorioModulo.GeraRelatorio();

            // The format string starts with a hyphen, so the name reads user id, hyphen, date
            // digits, hyphen, time digits, taken from the server's local clock.
            return File(bytes, "application/pdf", $"RelatorioDivergenciasInventario-{usuario}{DateTime.Now:-yyyyMMdd-HHmmss}.pdf");
        }
        catch (Exception exception)
        {
            ObjectResult resultadoException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);

            // Falls back to 500 when the mapped result has no status.
            return StatusCode(resultadoException.StatusCode ?? StatusCodes.Status500InternalServerError, resultadoException.Value);

        }
    }

}
