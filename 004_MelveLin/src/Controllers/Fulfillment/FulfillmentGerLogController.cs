/*
 * Exposes record operations on fulfillment log entries over HTTP, each scoped by a company and
 * reseller pair taken from the route. Every action forwards its route values and JSON body
 * unchanged to one FulfillmentGerLogService instance, awaits it and wraps the result in a 200
 * response. Failures share one path: the exception is converted by
 * ExceptionManager.RetornaMensagemDeErro, and the converted status code and payload are copied
 * into the reply.
 */
using MelveLin.Application.Fulfillment;
using MelveLin.DTO.Models.Fulfillment;
using MelveLin.DTO.Requests.Fulfillment;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fulfillment;

using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

/// <summary>
/// The :int constraints in the route mean a URL such as /FulfillmentGerLog/1/2/ObterRegistro binds
/// empresa=1 and revenda=2, while a non-numeric segment makes the route fail to match, so no action
/// runs for it.
/// </summary>
[ApiController]
[Route("/FulfillmentGerLog/{empresa:int}/{revenda:int}")]
public sealed class FulfillmentGerLogController : ControllerBase
{
    private readonly FulfillmentGerLogService _fulfillmentService;

    /// <summary>
    /// ASP.NET Core builds a controller per request by default, so each request gets its own
    /// service instance from this constructor and nothing is shared between requests through the
    /// field.
    /// </summary>
    public FulfillmentGerLogController()
    {
        _fulfillmentService = new FulfillmentGerLogService();
    }

    [HttpPost("ObterRegistro")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(FulfillmentGerLogModel))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = (typeof(BeltaroExceptionModel)))]
    public async Task<IActionResult> ObterRegistroGerLogFulfillment(
        [FromRoute] int empresa,
        [FromRoute] int revenda,
        [FromBody] ObterFulfillmentRequest request
    )
    {
        // Because the await sits inside the try, faults raised by the asynchronous service call
        // are caught here as well as synchronous ones.
        try
        {
            // The body object is passed through as received; the controller does no checks of its
            // own before the service call.
            var result = await _fulfillmentService
                .ObterRegistroGerLogFulfillment(empresa, revenda, request);

            return Ok(result);
        }
        catch (Exception ex)
        {
            ObjectResult exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
            // When the converted result carries no status code, 500 is used; otherwise the code
            // chosen by ExceptionManager is kept.
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    [HttpPost("CriarRegistro")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(FulfillmentGerLogModel))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = (typeof(BeltaroExceptionModel)))]
    public async Task<IActionResult> CriarRegistroGerLogFulfillment(
        [FromRoute] int empresa,
        [FromRoute] int revenda,
        [FromBody] FulfillmentGerLogUpdateModel request
        )
    {
        try
        {
            var result = await _fulfillmentService
                .InserirGerLogFulfillment(empresa, revenda, request);

            return Ok(result);
        }
        catch (Exception ex)
        {
            ObjectResult exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    [HttpPut("AlterarRegistro")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(FulfillmentGerLogModel))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = (typeof(BeltaroExceptionModel)))]
    public async Task<IActionResult> AlterarRegistroGerLogFulfillment(
        [FromRoute] int empresa,
        [FromRoute] int revenda,
        [FromBody] AlteraFulfillmentRequest request
    )
    {
        try
        {
            var result = await _fulfillmentService
                .AlteraRegistroGerLogFulfillment(empresa, revenda, request);

            return Ok(result);
        }
        catch (Exception ex)
        {
            ObjectResult exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    [HttpDelete("ExcluirRegistro")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(FulfillmentGerLogModel))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = (typeof(BeltaroExceptionModel)))]
    public async Task<IActionResult> ExcluiRegistroGerLogFulfillment(
        [FromRoute] int empresa,
        [FromRoute] int revenda,
        [FromBody] ExcluiFulfillmentRequest request)
    {
        try
        {
            // Whatever the service returns becomes the 200 body, which the declared response types
            // describe as FulfillmentGerLogModel.
            var result = await _fulfillmentService.ExcluiGerLogFulfillment(empresa, revenda, request);

            return Ok(result);
        }
        catch (Exception ex)
        {
            ObjectResult exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }
}
