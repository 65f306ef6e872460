/*
 * Result of an order insertion: a message and a nullable order number.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPedidoInclusaoResult
    {
        public string Mensagem { get; set; }
        public int? NroPedido { get; set; }
    }
}
