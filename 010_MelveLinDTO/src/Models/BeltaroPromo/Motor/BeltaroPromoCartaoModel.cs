/*
 * Describes a card by number and type, with decimal Valor and Saldo amounts and a RemoverCartao
 * flag.
 */
namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class BeltaroPromoCartaoModel
    {
        public string Cartao { get; set; }
        public string Tipo { get; set; }
        public decimal Valor { get; set; }
        public decimal Saldo { get; set; }
        public bool RemoverCartao { get; set; }
    }
}
