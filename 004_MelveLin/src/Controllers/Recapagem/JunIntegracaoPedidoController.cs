using MelveLin.ExceptionManager;
using MelveLin.Filters;
using MelveLin.Recapagem.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Recapagem
{
    /// <summary>
    /// Pending orders are processed only through this POST route, and company, branch and user all
    /// come from the path.
    /// </summary>
    [Route("Recapagem/JunIntegracaoPedido")]
    [ApiController]
    public class JunIntegracaoPedidoController : ControllerBase
    {
        /// <summary>
        /// This repeats the route prefix and is not tied to the attribute above.
        /// </summary>
        private const string rota = "Recapagem/JunIntegracaoPedido";

        #region POST
        /// <summary>
        /// Processa pedidos com status pendente
        /// </summary>
        /// <param name="Empresa">Código da empresa.</param>
        /// <param name="Revenda">Código da Revenda.</param>
        /// <param name="Usuario">Código do Usuario.</param>
        /// <returns>Registros válidos e inválidos na integração.</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="412">Erro na criação do registro</response>
        /// <response code="500">Erro interno</response>
        [AcceptVerbs("POST")]
        [Route("ProcessaPedidosPendentes/{Empresa}/{Revenda}/{Usuario}")]
        [ProducesResponseType(typeof(ActionResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ProcessaPedidosPendentes(int Empresa, int Revenda, int Usuario)
        {
            try
            {
                // One module is built per request for the company, branch and user given.
                JunIntegracaoPedidoModulo modulo = new JunIntegracaoPedidoModulo(Empresa, Revenda, Usuario);
                // A 200 status only means processing finished without an exception. Orders that
                // failed appear inside the returned result.
                return Ok(modulo.ProcessaPedidosPendentes());
            }
            catch (Exception ex)
            {
                // Errors become a status and message, with 500 when no status is set.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
        #endregion
    }
}
