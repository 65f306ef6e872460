/*
 * Six decimal price parts, including a discount amount; the class itself combines none of them.
 */
namespace MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta
{
    public class SomaTotalRequest
    {
        public decimal SubTotal { get; set; }
        public decimal ValFrete { get; set; }
        public decimal ValSeguro { get; set; }
        public decimal ValBonus { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal ValAcessorio { get; set; }
    }
}
