/*
 * Offers one POST action that sends new items for an empresa and revenda through
 * JunIntegracaoItemModulo. The module's result is returned with status 200, and exceptions are
 * mapped to a status code and body by ExceptionManager.
 */
using System;
using MelveLin.ExceptionManager;
using MelveLin.Recapagem.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Recapagem
{
    [ApiController()]
    [Route("Recapagem/JunIntegracaoItem")]
    public class JunIntegracaoItemController : ControllerBase
    {
        private const string rota = "Recapagem/JunIntegracaoItem";

        [AcceptVerbs("POST"), Route("EnviaItem/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(ActionResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult EnviaItem([FromRoute] int Empresa, [FromRoute] int Revenda)
        {
            try
            {
                // The constructor ties this module to the route's empresa and revenda for the
                // EnviaItensNovos call.
                JunIntegracaoItemModulo modulo = new(Empresa, Revenda);
                return Ok(modulo.EnviaItensNovos());
            }
            catch (Exception erro)
            {
                ObjectResult objError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objError.StatusCode ?? 500, objError.Value);
            }
        }
    }
}
