/*
 * Exposes project records over HTTP through list, fetch, create, update, delete and active-status
 * actions. Each action passes its bound arguments straight to one shared GerProjetosModulo and
 * wraps the result in a 200 response. The controller keeps no other state and needs no particular
 * call order. Every action catches any exception, hands it to
 * ExceptionManager.RetornaMensagemDeErro and replays the status code and body that call returns.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Configuracao.Cadastro;

/// <summary>
/// Each action route is appended to this prefix, so the list action answers at
/// Configuracao.Cadastro/GerProjetos/GerProjetos/Lista. [ApiController] binds simple parameters
/// that are not in the route from the query string and complex ones from the request body.
/// </summary>
[Route("Configuracao.Cadastro/GerProjetos/GerProjetos")]
[ApiController]
public class GerProjetosController : ControllerBase
{
    /// <summary>
    /// ASP.NET Core creates a controller per request by default, so every request gets its own
    /// module, built here with a null argument.
    /// </summary>
    private readonly GerProjetosModulo modulo = new GerProjetosModulo(null);

    [HttpGet]
    [Route("Lista")]
    [ProducesResponseType(200, Type = typeof(List<GerProjetosModel>))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<GerProjetosModel>> ListaRegistrosGerProjetos(string empresaRevenda, bool usaEmpresaRevenda = true)
    {
        // empresaRevenda comes from the query string, and usaEmpresaRevenda defaults to true when
        // the query omits it; both reach the module unchanged.
        try
        {
            return Ok(modulo.ObterListaGerProjetos(empresaRevenda, usaEmpresaRevenda));
        }
        catch (Exception ex)
        {
            // The manager turns the exception into an ObjectResult. When that result carries no
            // status code the response falls back to 500; otherwise its own code is used, and its
            // value becomes the body.
            ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
        }
    }

    [HttpGet]
    [Route("ObtemRegistro/{issue}/{usaEmpresaRevenda}")]
    [ProducesResponseType(200, Type = typeof(GerProjetosModel))]
    [ProducesResponseType(204)]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<GerProjetosModel> ObtemRegistroGerProjetos(string empresaRevenda, string issue, bool usaEmpresaRevenda)
    {
        // issue and usaEmpresaRevenda come from the route segments, while empresaRevenda comes
        // from the query, e.g. ObtemRegistro/ABC/false?empresaRevenda=01.
        try
        {
            return Ok(modulo.ObterRegistroGerProjetos(empresaRevenda, issue, usaEmpresaRevenda));
        }
        catch (Exception ex)
        {
            ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
        }
    }

    [HttpPost]
    [Route("CriaRegistro")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> CriaRegistroGerProjetos(GerProjetosModel registro)
    {
        try
        {
            return Ok(modulo.CriaRegistroGerProjetos(registro));
        }
        catch (Exception ex)
        {
            ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
        }
    }

    [HttpPut]
    [Route("AlteraRegistro/{usaEmpresaRevenda}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> AlteraRegistroGerProjetos(GerProjetosUpdateModel registro, bool usaEmpresaRevenda)
    {
        try
        {
            // Unlike creation, this takes a GerProjetosUpdateModel from the body, with the flag
            // taken from the route.
            return Ok(modulo.AlteraRegistroGerProjetos(registro, usaEmpresaRevenda));
        }
        catch (Exception ex)
        {
            ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
        }
    }

    [HttpDelete]
    [Route("ExcluiRegistroGerProjetos/{issue}/{usaEmpresaRevenda}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> ExcluiRegistroGerProjetos(string empresaRevenda, string issue, bool usaEmpresaRevenda)
    {
        try
        {
            // Binds like ObtemRegistro, with issue and the flag in the route and empresaRevenda in
            // the query.
            return Ok(modulo.ExcluiRegistroGerProjetos(empresaRevenda, issue, usaEmpresaRevenda));
        }
        catch (Exception ex)
        {
            ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
        }
    }

    [HttpPost]
    [Route("ProjetoAtivoGerProjetos")]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(204)]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<bool> ProjetoAtivoGerProjetos(GerProjetosModel projetos)
    {
        try
        {
            // The project is posted as a body rather than named by route values, and the module's
            // boolean becomes the 200 body.
            return Ok(modulo.ProjetoAtivoGerProjetos(projetos));
        }
        catch (Exception ex)
        {
            ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
        }
    }
}
