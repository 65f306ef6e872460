/*
 * PerEntrada is double while the three amounts are decimal, so arithmetic between them needs
 * explicit conversion.
 */
namespace MelveLin.DTO.Results.VeiculoCompartilhado.Proposta
{
    public class EdtValEntradaResult
    {
        public double PerEntrada { get; set; }
        public decimal TotalEntrada { get; set; }
        public decimal SaldoFinanciar { get; set; }
        public decimal SaldoRestante { get; set; }
    }
}
