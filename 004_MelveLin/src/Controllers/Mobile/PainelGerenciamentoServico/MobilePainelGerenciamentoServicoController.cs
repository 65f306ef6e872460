/*
 * Backs a service management panel. The app fetches the status list, fetches vehicle rows for an
 * Empresa and Revenda pair, and posts status changes, each through
 * MobilePainelGerenciamentoServicoModulo.
 */
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Mobile.PainelGerenciamentoServico
{
    [Route("Mobile/Oficina/PainelGerenciamentoServico")]
    [ApiController]
    public class MobilePainelGerenciamentoServicoController : MelveLinControllerBase<MobilePainelGerenciamentoServicoController>
    {
        private readonly MobilePainelGerenciamentoServicoModulo modulo = new();

        [HttpGetBeltaro("Status")]
        public ActionResult<MobilePainelGerenciamentoServicoStatusResponse> ObterListaStatus()
        {
            return Ok(modulo.ObterListaStatus());
        }

        /// <summary>
        /// This route takes two segments and Status takes one, so the two GETs never collide. Both
        /// values must bind as int.
        /// </summary>
        [HttpGetBeltaro("{Empresa}/{Revenda}")]
        public ActionResult<List<MobilePainelGerenciamentoServicoVeiculoResponse>> ObterDados(int Empresa, int Revenda)
        {
            return Ok(modulo.ObterDados(Empresa, Revenda));
        }

        /// <summary>
        /// This shares the Status route with the GET above and is told apart by the verb.
        /// </summary>
        [HttpPostBeltaro("Status", 412)]
        public ActionResult<bool> AtualizarStatus(MobilePainelGerenciamentoServicoRequest parametros)
        {
            // The changed data is not returned. A caller that needs the new state reads it again
            // through ObterDados.
            modulo.AlteraStatus(parametros);
            return Ok(true);
        }
    }
}
