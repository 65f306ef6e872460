/*
 * Produces the Scania OS checklist report through ScaCheckListOSReport from the Ixrano namespace.
 * The controller derives directly from ControllerBase, so it handles errors itself: any exception
 * goes to ExceptionManager, and the ObjectResult that comes back supplies the status code and
 * body.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ixrano.Relatorios;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Routing;
using System;

namespace MelveLin.Controllers.Fabrica.Scania.Relatorios;

[Route("Fabrica/Scania/Relatorios/ScaCheckListOS")]
[ApiController]
public class ScaCheckListOSController : ControllerBase
{
    private const string rota = "Fabrica/Scania/Relatorios/ScaCheckListOS";

    [AcceptVerbs("POST")]
    [Route("GeraRelatorioCheckListOS")]
    [ProducesResponseType(200, Type = typeof(ScaCheckListOSResult))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<ScaCheckListOSResult> GeraRelatorioCheckListOS(ScaCheckListOSRequest filtro)
    {
        try
        {
            var modulo = new ScaCheckListOSReport();
            return Ok(modulo.GeraRelatorioCheckListOS(filtro));
        }
        catch (Exception ex)
        {
            // RetornaMensagemDeErro turns the exception into an ObjectResult. Its StatusCode is
            // used when present and replaced by 500 when it is null, with its Value sent as the
            // response body.
            ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
        }
    }
}
