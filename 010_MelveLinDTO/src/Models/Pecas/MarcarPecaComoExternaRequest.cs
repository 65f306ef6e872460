/*
 * Identifies one service-order part entry by company, Revenda, order, contact and entry number,
 * for marking it as external.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class MarcarPecaComoExternaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public long Contato { get; set; }
        public int NroLancamento { get; set; }
    }
}
