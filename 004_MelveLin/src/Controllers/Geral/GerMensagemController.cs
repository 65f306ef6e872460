/*
 * Accepts a posted message request and copies it into a GerMensagemModel with
 * FuncoesGerais.CopiaSuperficial. It then stores the copy through
 * GerMensagemModulo.PostGerMensagem and returns the result of that call with 200.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/GerMensagem")]
    [ApiController]
    public class GerMensagemController : ControllerBase
    {
        private readonly GerMensagemModulo modulo = new GerMensagemModulo();
        private readonly FuncoesGerais funcoesGerais;

        public GerMensagemController()
        {
            funcoesGerais = new FuncoesGerais();
        }

        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<DateTime> CriaRegistroGerMensagem(GerMensagemRequest registro)
        {
            try
            {
                // The request object is not given to the module directly. This copy turns it into
                // the model type that PostGerMensagem takes.
                var copyInstance = funcoesGerais.CopiaSuperficial<GerMensagemModel>(registro);
                return Ok(modulo.PostGerMensagem(copyInstance));
            }
            catch (Exception e)
            {
                var statusCode = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Unlike the LGPD log controller, the error reply carries statusCode.Value as its
                // body along with the status, which falls back to 500.
                return StatusCode(statusCode.StatusCode ?? 500, statusCode.Value);
            }
        }
    }
}
