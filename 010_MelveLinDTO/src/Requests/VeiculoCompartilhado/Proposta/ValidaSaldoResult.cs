/*
 * Holds a single nullable double SaldoFinanciar, which is null when unset.
 */
namespace MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta
{
    public class ValidaSaldoResult
    {
        public double? SaldoFinanciar { get; set; }
    }
}
