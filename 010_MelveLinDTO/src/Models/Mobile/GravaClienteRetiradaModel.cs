/*
 * Records the name and document of the person taking delivery at checkout for one service order of
 * a company and dealer.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class GravaClienteRetiradaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string NomeRetiradaCheckout { get; set; }
        public string DocumentoRetiradaCheckout { get; set; }
    }
}
