/*
 * Holds the discount value and the resulting total as decimals.
 */
namespace MelveLin.DTO.Results.VeiculoCompartilhado.Proposta
{
    public class EdtPerDescontoResult
    {
        public decimal ValDesconto { get; set; }
        public decimal ValTotal { get; set; }
    }
}
