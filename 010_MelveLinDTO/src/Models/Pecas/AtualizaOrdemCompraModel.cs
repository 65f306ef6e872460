/*
 * Holds the company, branch, order, menu and purchase-order values for a purchase-order update.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class AtualizaOrdemCompraModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Pedido { get; set; }
        public int? Menu { get; set; }
        public int RevendaCompra { get; set; }
        public string OrdensCompra { get; set; }
        /// <summary>
        /// Starts at 0 rather than null.
        /// </summary>
        public int? SugestaoSelrozo { get; set; } = 0;
    }
}
