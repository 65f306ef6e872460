/*
 * Holds four decimal figures: totals and profitability for external and revision parts, the same
 * four members the parts model carries.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ObterRentabilidadebyPecasModel
    {
        public decimal TotalPecasExternas { get; set; }
        public decimal TotalPecasRevisao { get; set; }
        public decimal RentabilidadePecasExternas { get; set; }
        public decimal RentabilidadePecasRevisao { get; set; }
    }
}
