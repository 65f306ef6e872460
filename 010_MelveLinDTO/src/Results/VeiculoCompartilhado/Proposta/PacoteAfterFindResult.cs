/*
 * Holds the package value, base value and subtotal as decimals.
 */
namespace MelveLin.DTO.Results.VeiculoCompartilhado.Proposta
{
    public class PacoteAfterFindResult
    {
        public decimal ValPacote { get; set; }
        public decimal ValBase { get; set; }
        public decimal SubTotal { get; set; }
    }
}
