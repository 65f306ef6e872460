/*
 * Holds per-seller figures: name, seller code as a string, contact count, and decimal sale and
 * return quantities.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AproveitamentoVendedorModel
    {
        public string Nome { get; set; }
        public string Vendedor { get; set; }
        public int AprovContatos { get; set; }
        public decimal QtdVendas { get; set; }
        public decimal QtdRetornos { get; set; }
    }
}
