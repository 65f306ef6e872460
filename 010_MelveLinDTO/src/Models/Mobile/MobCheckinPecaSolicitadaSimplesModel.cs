/*
 * A display line for a requested part with a computed total.
 */
namespace MelveLin.DTO.Models.Mobile
{
    public class MobCheckinPecaSolicitadaSimplesModel
    {
        public string ItemEstoquePub { get; set; }
        public string Descricao { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValorUnitario { get; set; }
        /// <summary>
        /// Computed on every read and not stored: 2 × 10.50 gives 21.00, and a decimal overflow
        /// throws OverflowException.
        /// </summary>
        public decimal Total { get { return Quantidade * ValorUnitario; } }
    }
}
