/*
 * Serves one POST endpoint for the BI service pack report. It passes the ScaRelBiRequest body to
 * ScaRelBiServicePackService and returns the result as ActionResult<string>. The route and the 412
 * code are given through HttpPostBeltaro rather than the AcceptVerbs and Route pairs its sibling
 * controllers use.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaBusinessIntelligence")]
    [ApiController]
    public class ScaRelBiServicePackController : MelveLinControllerBase<ScaRelBiServicePackController>
    {
        private readonly ScaRelBiServicePackService service = new ScaRelBiServicePackService();
        private const string rota = "Fabrica/Scania/ScaBusinessIntelligence";

        /// <summary>
        /// Gera o relatorio Bi de Service Pack
        /// </summary>
        /// <param name="filtros"></param>
        [HttpPostBeltaro("GeraRelBiServicePack", 412)]
        public ActionResult<string> GeraRelBiServicePack(ScaRelBiRequest filtros)
        {
            // There is no try/catch here, so an exception from the service propagates out of the
            // action instead of going through RetornaMensagemDeErro as in the other report
            // endpoints.
            return Ok(service.GeraRelBiServicePack(filtros));
        }
    }
}
