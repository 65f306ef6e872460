/*
 * Handles romaneios for the mobile app: filtered listing, saving a signature and downloading one
 * as a PDF, all through MobileImpressaoRomaneioModulo.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Geral;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Mobile.Romaneio
{
    [Route("Mobile/Pecas/Romaneio")]
    [ApiController]
    public class MobileImpressaoRomaneioController : MelveLinControllerBase<MobileImpressaoRomaneioController>
    {
        private readonly MobileImpressaoRomaneioModulo modulo = new();

        /// <summary>
        /// The route is ObterLista, while the action is ObterListaSimples and the module method is
        /// ObterListaRomaneios. Clients call it by the route name.
        /// </summary>
        [HttpPostBeltaro("ObterLista")]
        public ActionResult<List<PecRomaneioSimplesModel>?> ObterListaSimples(PecRomaneioFiltroSimplesModel filtro)
        {
            return Ok(modulo.ObterListaRomaneios(filtro));
        }

        [HttpPostBeltaro("Assinatura")]
        public ActionResult<long> GravarAssinatura(MobileImpressaoRomaneioRequest parametros)
        {
            return Ok(modulo.GravarAssinatura(parametros));
        }

        [HttpGetBeltaro("PDF/{Empresa}/{Revenda}/{Romaneio}")]
        public ActionResult<byte[]> ImprimeRomaneio(int Empresa, int Revenda, int Romaneio)
        {
            // Unlike the other actions, the bytes are handed to FileResponse instead of Ok, with a
            // name built from the route value. For example, Romaneio 57 downloads as
            // Romaneio_57.pdf with type application/pdf.
            return new FileResponse(modulo.ImprimirRomaneio(Empresa, Revenda, Romaneio), $"Romaneio_{Romaneio}.pdf", "application/pdf");
        }
    }
}
