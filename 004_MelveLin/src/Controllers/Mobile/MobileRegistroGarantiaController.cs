/*
 * Stores a signature for a warranty record sent from the mobile app. The request goes to
 * MobileRegistroGarantiaModulo, and the long it returns is sent back as the response body.
 */
using Microsoft.AspNetCore.Mvc;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Modulo;
using MelveLin.DTO.Requests.Mobile;

namespace MelveLin.Controllers.Mobile
{
    [Route("Mobile/Garantia")]
    [ApiController]
    public class MobileRegistroGarantiaController : MelveLinControllerBase<MobileRegistroGarantiaController>
    {
        private readonly MobileRegistroGarantiaModulo modulo = new();

        [HttpPostBeltaro("Assinatura", 412)]
        public ActionResult<long> GravarAssinatura(MobileRegistroGarantiaAssinaturaModel parametros)
        {
            return Ok(modulo.AtualizaAssinaturaRegistroGarantia(parametros));
        }
    }
}
