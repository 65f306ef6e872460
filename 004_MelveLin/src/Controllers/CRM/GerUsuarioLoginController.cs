/*
 * Exposes one POST endpoint that passes the selecionados string to GerUsuarioModulo and returns
 * the SelRegistro it builds. Exceptions are mapped by ExceptionManager to a status code that falls
 * back to 500.
 */
using System;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.CRM
{
    [Route("CRM/GerUsuarioLogin")]
    [ApiController]
    public class GerUsuarioLoginController : ControllerBase
    {
        private readonly GerUsuarioModulo gerUsuarioModulo = new GerUsuarioModulo();

        [AcceptVerbs("POST")]
        [Route("SelListaGerUsuarioLogin")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<SelRegistro> SelListaGerUsuarioLogin(string selecionados)
        {
            try
            {
                // selecionados is a simple string, so under ApiController binding it comes from
                // the query string, not the body.
                return Ok(gerUsuarioModulo.SelListaGerUsuarioLogin(selecionados));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }
    }
}
