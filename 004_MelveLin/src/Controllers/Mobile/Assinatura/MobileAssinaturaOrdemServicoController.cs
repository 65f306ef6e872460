using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Modulo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;

namespace MelveLin.Controllers.Mobile.Assinatura
{
    [Route("Mobile/Oficina/OrdemServico/Assinatura")]
    [ApiController]
    public partial class MobileAssinaturaOrdemServicoController : MelveLinControllerBase<MobileAssinaturaOrdemServicoController>
    {
        /// <summary>
        /// A new module instance per request, since the controller is created per request.
        /// </summary>
        private readonly MobileAssinaturaOrdemServicoModulo modulo = new MobileAssinaturaOrdemServicoModulo();

        /// <summary>
        /// Efetua a atualização de uma assinatura de uma ordem de serviço
        /// </summary>
        [HttpPostBeltaro("", 412)]
        public ActionResult<bool> Atualizar(MobileAssinaturaOrdemServicoRequest pParametros)
        {
            // Returns the module's own boolean instead of a fixed true.
            return Ok(this.modulo.Atualizar(pParametros));
        }

        /// <summary>
        /// Efetua a deleção de uma assinatura de um checkin cliente
        /// </summary>
        [HttpDeleteBeltaro("{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<bool> Deletar(int Empresa, int Revenda, long Contato)
        {
            // Deletion is keyed by a long contact number, not by the order number used in the GET.
            this.modulo.Deleta(Empresa, Revenda, Contato);
            return Ok(true);
        }
    }
}
