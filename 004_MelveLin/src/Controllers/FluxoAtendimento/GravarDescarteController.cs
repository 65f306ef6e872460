/*
 * Exposes two endpoints under FluxoAtendimento/Registrar: a POST that passes a GravarDescarteModel
 * to GravarDescarteModulo.GravarDescarte, and a GET that returns GetDescartarContato for the
 * Empresa and Revenda pair taken from the route. Each action builds its own module instance, and
 * both turn any exception into a status code and body through
 * ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.ExceptionManager;
using MelveLin.VeiculoCompartilhado.Model;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;


/// <summary>
/// Documentacao da Controller *GravarDescarte*
/// </summary>
namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/Registrar")]
    [ApiController]
    public class GravarDescarteController : ControllerBase
    {
        #region POST

        /// <summary>
        /// Método Post Grava Descarte
        /// </summary>
        /// <returns>Retorna um JSON com dados da model.</returns>
        [HttpPost("GravaDescarte")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<string> GravaDescarte(GravarDescarteModel dados)
        {
            // The module is built before the try, so an exception thrown by its constructor is not
            // handled by the catch below.
            GravarDescarteModulo modulo = new GravarDescarteModulo();
            try
            {
                modulo.GravarDescarte(dados);
                // Reached only when GravarDescarte returns without throwing; the body is this
                // fixed text, not the saved data.
                return Ok("Descarte registrado com sucesso");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the error result carries no status code, 500 is used, with retorno.Value as
                // the body.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region GET

        /// <summary>
        /// Método Get Descarte Contato
        /// </summary>
        /// <returns>Retorna um JSON com dados do Descarte Contato</returns>
        [HttpGet("GetDescartarContato/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<ReturnDescartarContato>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<List<ReturnDescartarContato>> ObterDescartarContato(int Empresa, int Revenda)
        {
            // Built outside the try as in GravaDescarte, with the same effect on constructor
            // failures.
            GravarDescarteModulo modulo = new GravarDescarteModulo();
            try
            {
                // Both route values are passed on unchanged, in Empresa, Revenda order.
                return Ok(modulo.GetDescartarContato(Empresa,Revenda));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        #endregion
    }
}
