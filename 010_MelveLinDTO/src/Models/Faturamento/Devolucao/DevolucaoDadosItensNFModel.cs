/*
 * Describes one note item for a return: stock item, order, original and returned quantities,
 * optional return order, public code, description and real total value.
 */
namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    public class DevolucaoDadosItensNFModel
    {
        public int ItemEstoque { get; set; }
        public int Ordem { get; set; }
        public decimal QuantidadeDevolucao { get; set; }
        public decimal Quantidade { get; set; }
        /// <summary>
        /// Null when the item has no return order set.
        /// </summary>
        public int? OrdemDevolucao { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public decimal ValTotalRealItem { get; set; }
    }
}
