/*
 * Pairs an item weight with a quantity.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class PesoLiquidoModel
    {
        public double PesoItem { get; set; }
        public int Quantidade { get; set; }
    }
}
