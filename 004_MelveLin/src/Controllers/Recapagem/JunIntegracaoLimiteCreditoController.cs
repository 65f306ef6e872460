using MelveLin.ExceptionManager;
using MelveLin.Filters;
using MelveLin.Recapagem.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Recapagem
{
    /// <summary>
    /// Every route on this controller begins with this prefix, so renaming it breaks any caller
    /// that triggers the credit limit send.
    /// </summary>
    [Route("Recapagem/JunIntegracaoLimiteCredito")]
    [ApiController]
    public class JunIntegracaoLimiteCreditoController : ControllerBase
    {
        /// <summary>
        /// The route text is repeated here and in the attribute above, and the two are not linked,
        /// so a change to one has to be made to the other by hand.
        /// </summary>
        private const string rota = "Recapagem/JunIntegracaoLimiteCredito";

        #region POST
        /// <summary>
        /// Envia limites de crédito para o sistema integrado.
        /// </summary>
        /// <param name="Empresa">Código da empresa.</param>
        /// <param name="Revenda">Código da Revenda.</param>
        /// <param name="AtualizarDataUltimoEnvio">Indica se deve atualizar a data do último envio.</param>
        /// <returns>Registros válidos e inválidos na integração.</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="412">Erro na criação do registro</response>
        /// <response code="500">Erro interno</response>
        [AcceptVerbs("POST")]
        [Route("EnviaLimiteCredito/{Empresa}/{Revenda}/{AtualizarDataUltimoEnvio}")]
        [ProducesResponseType(typeof(ActionResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult EnviaLimiteCredito(int Empresa, int Revenda, bool AtualizarDataUltimoEnvio = false)
        {
            try
            {
                // A new module is built on each request for the given company and branch, so no
                // state carries over between calls.
                JunIntegracaoLimiteCreditoModulo modulo = new JunIntegracaoLimiteCreditoModulo(Empresa, Revenda);
                // AtualizarDataUltimoEnvio is a required route segment, so its false default never
                // applies; the caller always chooses whether the last send date moves.
                return Ok(modulo.EnviaLimiteCredito(AtualizarDataUltimoEnvio));
            }
            catch (Exception ex)
            {
                // Any exception, including validation errors, becomes a status code and body here.
                // If no status is set, the response is 500.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
        #endregion
    }
}
