/*
 * Describes a coupon by code and type, with a decimal Valor and a RemoverCupom flag.
 */
namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class BeltaroPromoCupomModel
    {
        public string Cupom { get; set; }

        public string Tipo { get; set; }

        public decimal Valor { get; set; }

        public bool RemoverCupom { get; set; }
    }
}
