/*
 * Describes an item line by integer code, with double quantity and unit price and a RemoverItem
 * flag.
 */
namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class BeltaroPromoItemModel
    {
        public int CodigoItem { get; set; }
        public double Quantidade { get; set; }
        public double ValorUnitario { get; set; }
        public bool RemoverItem { get; set; }
    }
}
