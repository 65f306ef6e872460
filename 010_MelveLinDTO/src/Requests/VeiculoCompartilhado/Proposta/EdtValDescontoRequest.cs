/*
 * Same shape as EdtPerDescontoRequest, but the discount arrives as a decimal amount ValDesconto
 * instead of a double percentage.
 */
namespace MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta
{
    public class EdtValDescontoRequest
    {
        public decimal ValDesconto { get; set; }
        public decimal SubTotal { get; set; }
        public decimal ValFrete { get; set; }
        public decimal ValSeguro { get; set; }
        public decimal ValBonus { get; set; }
        public decimal ValAcessorio { get; set; }
    }
}
