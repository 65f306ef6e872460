/*
 * Offers a single POST endpoint, DownloadArquivos, that passes the request parameters to
 * GmcOutboundingApplicationModulo.BuscarESalvarArquivos and returns that method's string with
 * status 200; no exception handling is done here.
 */
using MelveLin.Application.Fabrica.GM;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Infra.Atributos;

using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.GM.GWM.Outbounding
{
    [Route("Fabrica/GM/GWM/Outbounding")]
    [ApiController]
    public class OutboundingGwmController : MelveLinControllerBase<OutboundingGwmController>
    {
        /// <summary>
        /// Readonly, so the controller keeps the same application module for its lifetime.
        /// </summary>
        private readonly GmcOutboundingApplicationModulo gmcOutboundingApplicationModulo = new GmcOutboundingApplicationModulo();

        [HttpPostBeltaro("DownloadArquivos", VersaoSistema.VERSAO_4_12)]
        public ActionResult<string> Download(GmDdsParametrosRequest parametrosRequest)
        {
            string resultado = gmcOutboundingApplicationModulo.BuscarESalvarArquivos(parametrosRequest);
            return Ok(resultado);
        }
    }
}
