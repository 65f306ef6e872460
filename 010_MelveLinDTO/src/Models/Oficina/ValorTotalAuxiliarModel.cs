/*
 * Holds optional decimal totals for pecas and servicos; either may be null.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ValorTotalAuxiliarModel
    {
        public decimal? ValorTotalPecas { get; set; }
        public decimal? ValorTotalServicos { get; set; }
    }
}
