/*
 * Exposes one POST endpoint that hands a SelRegistroEmpresaRevendaMenuUsuarioRequest from the JSON
 * body to FuncoesGerais.SelRegistroEmpresaRevendaUsuario and returns its result as 200 OK.
 * Exceptions become the status code and value from ExceptionManager.RetornaMensagemDeErro, or 500
 * when it sets no status.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/RegistroEmpresaRevendaUsuario")]
    [ApiController]
    public class SelEmpresaRevendaUsuarioController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance instead of being injected.
        /// </summary>
        private readonly FuncoesGerais modulo = new FuncoesGerais();

        #region SELECT

        [HttpPost("SelRegistroEmpresaRevendaUsuario")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ListaRegistroEmpresaRevendaUsuario(SelRegistroEmpresaRevendaMenuUsuarioRequest model)
        {
            try
            {
                // The second argument is fixed to true for this endpoint, so callers cannot choose
                // it.
                return Ok(this.modulo.SelRegistroEmpresaRevendaUsuario(model, true));
            }
            catch (System.Exception ex)
            {
                var problemDetails = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(problemDetails.StatusCode.GetValueOrDefault(500), problemDetails.Value);
            }
        }

        #endregion
    }
}
