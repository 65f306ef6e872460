/*
 * Adds IdGarantia, decimal part and service percentages, and decimal part and service totals to
 * the inherited IdGarantiaProdFator.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaProdFatorModel : ScaDadosGarantiaProdFatorBaseModel
    {
        public long IdGarantia { get; set; }
        public decimal PercentualPeca { get; set; }
        public decimal PercentualServico { get; set; }
        public decimal ValorTotalPeca { get; set; }
        public decimal ValorTotalServico { get; set; }
    }
}
