using MelveLin.ExceptionManager;
using MelveLin.Filters;
using MelveLin.Recapagem.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Recapagem
{
    /// <summary>
    /// Both endpoints here are POST and take company, branch and user from the route, so the body
    /// is never read.
    /// </summary>
    [Route("Recapagem/JunIntegracaoMovimentoEstoque")]
    [ApiController]
    public class JunIntegracaoMovimentoEstoqueController : ControllerBase
    {
        /// <summary>
        /// This copies the route prefix above, and the two must be kept in step by hand.
        /// </summary>
        private const string rota = "Recapagem/JunIntegracaoMovimentoEstoque";

        #region POST
        /// <summary>
        /// Módulo onde é buscado os dados de MovimentoEstoque e enviado para o sistema integrado.
        /// </summary>
        /// <param name="Empresa">Código da empresa.</param>
        /// <param name="Revenda">Código da Revenda.</param>
        /// <param name="Usuario">Código do Usuario.</param>
        /// <returns>Registros válidos e inválidos na integração.</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="412">Erro na criação do registro</response>
        /// <response code="500">Erro interno</response>
        [AcceptVerbs("POST")]
        [Route("EnviaMovimentoEstoque/{Empresa}/{Revenda}/{Usuario}")]
        [ProducesResponseType(typeof(ActionResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult EnviaMovimentoEstoque(int Empresa, int Revenda, int Usuario)
        {
            try
            {
                // The user code goes to the module together with company and branch, so the same
                // branch may behave differently for different users.
                JunIntegracaoMovimentoEstoqueModulo modulo = new JunIntegracaoMovimentoEstoqueModulo(Empresa, Revenda, Usuario);
                // The module's return value goes out unchanged with a 200 status, even when some
                // records were rejected; callers must check the valid and invalid lists in the
                // body.
                return Ok(modulo.EnviaMovimentoEstoque());
            }
            catch (Exception ex)
            {
                // The exception becomes a status and message, and 500 is used when no status is
                // set, so a business error and a failure can reach the caller with different
                // codes.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Módulo onde é buscado os dados de MovimentoEstoque com Status Pendente.
        /// </summary>
        /// <param name="Empresa">Código da empresa.</param>
        /// <param name="Revenda">Código da Revenda.</param>
        /// <param name="Usuario">Código do Usuario.</param>
        /// <returns>Registros válidos e inválidos na integração.</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="412">Erro na criação do registro</response>
        /// <response code="500">Erro interno</response>
        [AcceptVerbs("POST")]
        [Route("BuscaMovimentoEstoque/{Empresa}/{Revenda}/{Usuario}")]
        [ProducesResponseType(typeof(ActionResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult BuscaMovimentoEstoque(int Empresa, int Revenda, int Usuario)
        {
            try
            {
                // This is a POST although it only fetches pending movements, so the route and verb
                // must stay as they are for existing callers.
                JunIntegracaoMovimentoEstoqueModulo modulo = new JunIntegracaoMovimentoEstoqueModulo(Empresa, Revenda, Usuario);
                // Only movements the module treats as pending are returned here. Nothing is sent
                // to the integrated system.
                return Ok(modulo.BuscaMovimentoEstoquePendentes());
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
        #endregion
    }
}
