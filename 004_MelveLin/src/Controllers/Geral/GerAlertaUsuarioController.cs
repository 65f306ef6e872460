/*
 * Exposes HTTP endpoints over user alert records. Each action passes its route or body values to
 * one call on the shared GerAlertaUsuarioModulo and wraps the result in a 200 response. When the
 * module throws, ExceptionManager.RetornaMensagemDeErro turns the exception into the status code
 * and payload sent back. The module instance is the only state the actions share, and no action
 * depends on another being called first.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;

namespace MelveLin.Controllers.Geral
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    /// <summary>
    /// The template interpolates the constant rota, so every action here lives under
    /// Geral/GerAlertaUsuario, and changing rota moves all endpoints at once.
    /// </summary>
    [Route($"{rota}")]
    [ApiController]

    public class GerAlertaUsuarioController : ControllerBase
    {
        /// <summary>
        /// Built together with the controller, and ASP.NET Core creates a controller per request by
        /// default, so each request works with its own module instance.
        /// </summary>
        private readonly GerAlertaUsuarioModulo modulo = new GerAlertaUsuarioModulo();

        private const string rota = "Geral/GerAlertaUsuario";
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<GerAlertaUsuarioModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerAlertaUsuarioModel>> ListaRegistrosGerAlertaUsuario()
        {
            try
            {
                // Returns every record the module supplies; no filter or paging is applied at this
                // level.
                return Ok(modulo.ObterListaGerAlertaUsuario());
            }
            catch (Exception ex)
            {
                // The exception manager turns the exception into a result that carries an optional
                // status code and a body.
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                // When the manager leaves the status code null, GetValueOrDefault falls back to
                // 500, so an unmapped exception still yields Internal Server Error with the
                // manager's body.
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
        [HttpGet]
        [Route("ListaAlertas/{usuario}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<GerAlertaUsuarioModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerAlertaUsuarioModel>> ListaAlertasGerAlertaUsuario(int usuario)
        {
            try
            {
                // The usuario segment must parse as an int or model binding rejects the request
                // before this runs; ObterListaGerAlertaUsuarioAtivo decides which alerts count as
                // active.
                return Ok(modulo.ObterListaGerAlertaUsuarioAtivo(usuario));
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(GerAlertaUsuarioModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GerAlertaUsuarioModel> ObtemRegistroGerAlertaUsuario(GerAlertaUsuarioBaseModel Identificador)
        {
            try
            {
                // The identifier arrives in the POST body because the lookup takes a whole
                // GerAlertaUsuarioBaseModel key rather than a route value.
                return Ok(modulo.ObterRegistroGerAlertaUsuario(Identificador));
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroGerAlertaUsuario(GerAlertaUsuarioModel Registro)
        {
            try
            {
                // Whatever string the module returns for the created record is sent back unchanged
                // as the 200 body.
                return Ok(modulo.CriaRegistroGerAlertaUsuario(Registro));
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
        /// <summary>
        /// The 412 listed here only documents a possible response; the actual code always comes
        /// from the exception manager in the catch block.
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroGerAlertaUsuario(GerAlertaUsuarioEstruturaUpdateModel Registro)
        {
            try
            {
                // The update model bundles the new data with the key of the record to change, and
                // the two are passed as separate arguments, new data first.
                return Ok(modulo.AlteraRegistroGerAlertaUsuario(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
        [HttpDelete]
        [Route("ExcluiRegistro/{IdAlerta}/{Usuario}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroGerAlertaUsuario(long IdAlerta, int Usuario)
        {
            try
            {
                // IdAlerta binds as a long and Usuario as an int from the route, and together they
                // identify the record to delete.
                return Ok(modulo.ExcluiRegistroGerAlertaUsuario(IdAlerta, Usuario));
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }

        [HttpGet]
        [Route("ListaAlertasAtivoNotificacao/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<GerAlertaUsuarioAtivoModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerAlertaUsuarioAtivoModel>> ListaRegistrosGerAlertaUsuarioNotificacao(int empresa, int revenda, int usuario)
        {
            try
            {
                // Empresa, revenda and usuario all come from the route and are passed in that
                // order; the result is typed as GerAlertaUsuarioAtivoModel rather than the plain
                // alert model.
                return Ok(modulo.ObterListaGerAlertaUsuarioNotificacao(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
    }
}
