/*
 * Serves POST endpoints under Pecas/MntPecaOs. Each action creates a new module object, passes it
 * the request body, and returns the result as a 200. Some calls also pass fixed extra arguments
 * that callers cannot change.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas
{
    /// <summary>
    /// Unlike the other controllers here, this one has no try/catch; error handling is left to
    /// MelveLinControllerBase and the HttpPostBeltaro attribute.
    /// </summary>
    [Route("Pecas/MntPecaOs")]
    [ApiController]
    public class MntPecaOsController : MelveLinControllerBase<MntPecaOsController>
    {
        [HttpPostBeltaro("ConsultaMntPecaOs")]
        public ActionResult<ConsultaMntPecaOsResult> ConsultaMntPecaOs(ConsultaMntPecaOsRequest request)
        {
            // ConsultaMntPecaOs gives the module a newly created PecParametroModulo rather than
            // one shared with other calls.
            return Ok(new OfiPecaOSModulo().ConsultaMntPecaOs(request, new PecParametroModulo()));
        }

        [HttpPostBeltaro("SelRegistroOfiMecanico")]
        public ActionResult<SelRegistro> SelRegistroOfiMecanico(OfiMecanicoSelRegistro request)
        {
            // Every request passes the fixed value 4 as the second argument, so changing it
            // affects every caller of this endpoint.
            int padrao = 4;
            return Ok(new OfiMecanicoModulo().SelRegistroOfiMecanico(request, padrao));
        }

        [HttpPostBeltaro("SelRegistroSecao")]
        public ActionResult<SelRegistro> SelRegistroSecao(OfiSecaoSelRegistro request)
        {
            return Ok(new OfiSecaoModulo().SelRegistroSecao(request));
        }

        [HttpPostBeltaro("SelRegistroGerCodigoTributacao")]
        public ActionResult<SelRegistro> SelRegistroGerCodigoTributacao(SelRegistroGerCodigoTributacaoModel request)
        {
            // The literal false is fixed here; the request body cannot override it.
            return Ok(new GerCodigoTributacaoModulo().SelRegistroGerCodigoTributacao(request, false));
        }

        [HttpPostBeltaro("SelRegistroTipoServicoOs")]
        public ActionResult<SelRegistro> SelRegistroTipoServico(SelRegistroTipoServicoRequest request)
        {
            // The 0 and false arguments are fixed for this endpoint and do not come from the
            // request.
            return Ok(new OfiTipoServicoModulo().SelRegistroTipoServico(request, 0, false));
        }

        /// <summary>
        /// Only this action passes an extra array, holding 412, to HttpPostBeltaro along with the
        /// route name.
        /// </summary>
        [HttpPostBeltaro("GravaMntPecaOs", new int[] { 412 })]
        public ActionResult<string> GravaMntPecaOs(GravaMntPecaOsRequest request)
        {
            return Ok(new OfiPecaOSModulo().GravaMntPecaOs(request));
        }
    }
}
