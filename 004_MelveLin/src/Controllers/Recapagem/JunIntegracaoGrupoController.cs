/*
 * Offers two POST actions for group integration for one empresa and revenda: one sends new groups,
 * the other updates pending ones. Each builds a module from the route values, returns its result
 * as 200 and maps exceptions through ExceptionManager.
 */
using System;
using MelveLin.ExceptionManager;
using MelveLin.Recapagem.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Recapagem
{
    [ApiController()]
    [Route("Recapagem/JunIntegracaoGrupo")]
    public class JunIntegracaoGrupoController : ControllerBase
    {
        private const string rota = "Recapagem/JunIntegracaoGrupo";

        [AcceptVerbs("POST"), Route("EnviaGrupo/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(ActionResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult EnviaGrupo([FromRoute] int Empresa, [FromRoute] int Revenda)
        {
            try
            {
                // The module takes the empresa and revenda in its constructor, so the send below
                // works on that pair.
                JunIntegracaoGrupoModulo modulo = new(Empresa, Revenda);
                return Ok(modulo.EnviaGruposNovos());
            }
            catch (Exception erro)
            {
                ObjectResult objError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // A missing status code on the mapped error falls back to 500, as in the other
                // controllers.
                return StatusCode(objError.StatusCode ?? 500, objError.Value);
            }
        }

        [AcceptVerbs("POST"), Route("AtualizaGrupo/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(ActionResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult AtualizaGrupo([FromRoute] int Empresa, [FromRoute] int Revenda)
        {
            try
            {
                JunIntegracaoGrupoModulo modulo = new(Empresa, Revenda);
                // This call processes groups already marked pending, while EnviaGrupo sends groups
                // that have not been sent yet.
                return Ok(modulo.AtualizaGruposPendentes());
            }
            catch (Exception erro)
            {
                ObjectResult objError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objError.StatusCode ?? 500, objError.Value);
            }
        }
    }
}
