/*
 * Adds two GET endpoints to the user controller. Both read through its usuariosModulo field
 * instead of creating a module per call. Both return the module's value directly, relying on the
 * implicit conversion to ActionResult. Any exception goes through
 * ExceptionManager.RetornaMensagemDeErro, which picks the status code and body, with 500 as the
 * fallback.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Geral.Menus;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Results.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Geral.Cadastro.Usuarios
{
  public partial class UsuarioController
  {
    /// <summary>
    /// Retorna a url salva no parametro de BuscaUrlMelveLin caso não exista deve retornar a url-default 
    /// </summary>
    [HttpGet("BuscaUrlMelveLin")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(IList<string>))]
    public ActionResult<string> BuscaUrlMelveLin(int empresa, int revenda, bool urlCompleta = false)
    {
      try
      {
        // The string converts implicitly to ActionResult<string> and is sent with 200. empresa,
        // revenda and urlCompleta are passed on unchanged, and urlCompleta is false when the query
        // omits it.
        return usuariosModulo.BuscaUrlMelveLin(empresa, revenda, urlCompleta);
      }
      catch (Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }

    [HttpGet("ObterMenusExternos")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(object))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
    public ActionResult<List<LinksExternos>> ObterMenusExternos(int usuario)
    {
      try
      {
        // The module is called with no arguments, and its list becomes the 200 body through the
        // same implicit conversion.
        return usuariosModulo.ObterMenusExternos();
      }
      catch(Exception ex)
      {
        var er = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(er.StatusCode ?? 500, er.Value);
      }
    }
  }
}
