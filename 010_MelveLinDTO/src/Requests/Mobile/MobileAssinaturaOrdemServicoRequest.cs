/*
 * Names one contact by Empresa, Revenda and long Contato, with a Checkout flag.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class MobileAssinaturaOrdemServicoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public bool Checkout { get; set; }
    }
}
