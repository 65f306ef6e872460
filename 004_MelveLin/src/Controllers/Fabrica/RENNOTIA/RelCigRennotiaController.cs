/*
 * Serves the RelCIGMBB route with two POST actions backed by one RelCigRennotiaModulo. One renders
 * a report filter into a PDF shown inline, and the other runs a dealer selection through the same
 * module. Both send exceptions to ExceptionManager.RetornaMensagemDeErro and answer with its
 * status, or 500 when it gives none.
 */
#nullable disable
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net.Mime;

namespace MelveLin.Controllers.Fabrica.RENNOTIA;

[ApiController]
[Route("Fabrica/RENNOTIA/RelCIGMBB")]
public class RelCigRennotiaController : ControllerBase
{

    /// <summary>
    /// ASP.NET Core creates a controller per request by default, so this module instance is used
    /// only by that request's action.
    /// </summary>
    private readonly RelCigRennotiaModulo relCIGMBBModulo = new();

    #region Consulta
    [HttpPost("VisualizarRelRennotiaCig")]
    [ProducesResponseType(200, Type = typeof(byte[]))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult VisualizarRelRennotiaCig(VisualizarRelRennotiaCigRequestModel pFiltro)
    {
        try
        {
            var file = relCIGMBBModulo.VisualizarRelRennotiaCig(pFiltro);
            var cd = new ContentDisposition
            {
                FileName = "RelCIGMBB.pdf",
                Inline = true,
            };
            Response.Headers.Add("Content-Disposition", cd.ToString());
            Response.Headers.Add("X-Content-Type-Options", "nosniff");
            // The file name is carried by the Content-Disposition value set above.
            return File(file, "application/pdf");
        }
        catch (Exception ex)
        {
            var excecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(excecao.StatusCode ?? 500, excecao.Value);
        }
    }

    [HttpPost("SelRegistroGerRevenda")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroGerRevenda(GerRevendaModulo pFiltro)
    {
        try
        {
            // The GerRevendaModulo received from the body is passed with the fixed arguments 0 and
            // true, which the caller cannot change through this action.
            return Ok(relCIGMBBModulo.SelRegistroGerRevenda(pFiltro, 0, true));
        }
        catch (Exception ex)
        {
            var excecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(excecao.StatusCode ?? 500, excecao.Value);
        }
    }

    #endregion
}
