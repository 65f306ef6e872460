/*
 * One order line: a nullable DtaPedido, the Pedido identifier as text, and the decimal quantities
 * QtdePedida and QtdeBaixada.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RelatorioEmiteOrdemCompraDadosPecaPedidoModel
    {
        public DateTime? DtaPedido { get; set; }
        public string Pedido { get; set; }
        public decimal QtdeBaixada { get; set; }
        public decimal QtdePedida { get; set; }
    }
}
