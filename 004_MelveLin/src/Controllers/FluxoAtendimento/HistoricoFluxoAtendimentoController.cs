using System;
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/HistoricoFluxoAtendimento")]
    [ApiController]
    public class HistoricoFluxoAtendimentoController : ControllerBase
    {
        /// <summary>
        /// A single module instance is created per controller instance, and ASP.NET Core creates a
        /// controller per request, so it is not shared between requests.
        /// </summary>
        private readonly HistoricoFaaModulo Modulo = new HistoricoFaaModulo();

        /// <summary>
        /// Obtém o histórico do FAA.
        /// </summary>
        /// <param name="empresa">Código da empresa.</param>
        /// <param name="revenda">Código da revenda.</param>
        /// <param name="cliente">Código do cliente.</param>
        /// <param name="todasRevendas">Revendas a serem consideradas no retorno.</param>
        /// <returns>Sucesso na consulta ou falha.</returns>
        [HttpGet("ObterHistoricoFaa/{empresa}/{revenda}/{cliente}/{todasRevendas}")]
        [ProducesResponseType(typeof(List<HistoricoFaaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<HistoricoFaaModel>> ObterHistoricoFaa(int empresa, int revenda, int cliente, bool todasRevendas)
        {
            try
            {
                // todasRevendas is a required route segment bound as bool, so clients send true or
                // false; it decides whether history from other branches of the group is included.
                var historicoFaa = Modulo.GetHistoricoFaa(empresa, revenda, cliente, todasRevendas);
                return Ok(historicoFaa);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
