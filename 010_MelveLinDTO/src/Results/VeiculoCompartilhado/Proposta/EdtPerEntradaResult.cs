/*
 * Holds four decimal values: the entry amount, the total entry, the balance to finance and the
 * remaining balance.
 */
namespace MelveLin.DTO.Results.VeiculoCompartilhado.Proposta
{
    public class EdtPerEntradaResult
    {
        public decimal ValEntrada { get; set; }
        public decimal TotalEntrada { get; set; }
        public decimal SaldoFinanciar { get; set; }
        public decimal SaldoRestante { get; set; }
    }
}
