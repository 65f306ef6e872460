/*
 * Holds the financing total and the grand total as decimals.
 */
namespace MelveLin.DTO.Results.VeiculoCompartilhado.Proposta
{
    public class TotalGeralResult
    {
        public decimal TotalFinanciamento { get; set; }
        public decimal TotalGeral { get; set; }
    }
}
