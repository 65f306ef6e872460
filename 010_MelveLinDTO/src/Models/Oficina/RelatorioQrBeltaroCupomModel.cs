/*
 * Carries a Nome, a decimal Valor and the QrCode text together.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RelatorioQrBeltaroCupomModel
    {
        public string Nome { get; set; }
        public decimal Valor { get; set; }
        public string QrCode { get; set; }
    }
}
