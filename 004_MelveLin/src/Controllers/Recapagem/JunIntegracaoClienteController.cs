/*
 * Offers two POST actions that run client integration for one empresa and revenda. One sends new
 * or changed clients and the other updates pending ones. Errors go through the same
 * ExceptionManager mapping as the other controllers.
 */
using System;
using MelveLin.ExceptionManager;
using MelveLin.Recapagem.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Recapagem
{
    [ApiController()]
    [Route("Recapagem/JunIntegracaoCliente")]
    public class JunIntegracaoClienteController : ControllerBase
    {
        private const string rota = "Recapagem/JunIntegracaoCliente";

        [AcceptVerbs("POST"), Route("EnviaCliente/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(ActionResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult EnviaCliente([FromRoute] int Empresa, [FromRoute] int Revenda)
        {
            try
            {
                // A new module is built from the route values on each call, so every integration
                // run is scoped to that empresa and revenda.
                JunIntegracaoClienteModulo modulo = new(Empresa, Revenda);
                // Whatever EnviaClientesNovosAlterados returns becomes the 200 body; failures
                // inside it reach the catch below.
                return Ok(modulo.EnviaClientesNovosAlterados());
            }
            catch (Exception erro)
            {
                ObjectResult objError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objError.StatusCode ?? 500, objError.Value);
            }
        }

        [AcceptVerbs("POST"), Route("AtualizaCliente/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(ActionResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult AtualizaCliente([FromRoute] int Empresa, [FromRoute] int Revenda)
        {
            try
            {
                JunIntegracaoClienteModulo modulo = new(Empresa, Revenda);
                // Pending clients are processed in a call separate from sending, so a caller picks
                // which step to run.
                return Ok(modulo.AtualizaClientesPendentes());
            }
            catch (Exception erro)
            {
                ObjectResult objError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objError.StatusCode ?? 500, objError.Value);
            }

        }
    }
}
