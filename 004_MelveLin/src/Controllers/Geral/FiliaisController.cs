/*
 * Returns the registration data of one branch through GerRevendaModulo.SelRegistroGerRevenda.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.DTO.Models;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/[controller]")]
    [ApiController]
    public class FiliaisController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each call gets a new
        /// module.
        /// </summary>
        private readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();

        [HttpPost("SelRegistroFiliais")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        public IActionResult SelRegistroFiliais(SelRegistroFiliaisRequest request)
        {
            // There is no try/catch here, so any exception from the module bypasses
            // ExceptionManager and is left to the framework pipeline. true is always passed as the
            // second argument.
            var retorno = gerRevendaModulo.SelRegistroGerRevenda(request.FilialSelecionada, true);
            return Ok(retorno);
        }
    }
}
