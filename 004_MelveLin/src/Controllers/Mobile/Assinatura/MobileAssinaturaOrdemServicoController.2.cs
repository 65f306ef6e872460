/*
 * A single GET endpoint hands company, branch and order number to the controller's module and
 * wraps its result in 200, with no error mapping.
 */
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Modulo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace MelveLin.Controllers.Mobile.Assinatura
{
    public partial class MobileAssinaturaOrdemServicoController
    {
        /// <summary>
        /// Efetua a obtenção da assintura de uma OS determinada 
        /// </summary>
        [HttpGetBeltaro("{Empresa}/{Revenda}/{NroOs}/{Checkout?}")]
        public ActionResult<MobFotoCapaResponse> Obter(int Empresa, int Revenda, int NroOs, bool? Checkout = false)
        {
            // An omitted Checkout segment binds to null, which GetValueOrDefault(false) turns into
            // false; null is always passed as the fourth argument.
            return Ok(this.modulo.Obter(Empresa, Revenda, NroOs, null, Checkout.GetValueOrDefault(false)));
        }
    }
}
