/*
 * Pairs an order, identified by empresa and pedido, with its confirmed chassis.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class DadosVeiPedidoModel
    {
        public int Empresa { get; set; }
        public int Pedido { get; set; }
        public string ChassiConfirmado { get; set; }
    }
}
