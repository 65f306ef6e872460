/*
 * Empresa, Revenda and Pedido, which identify a JunPedidoCapa record.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunPedidoCapaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Pedido { get; set; }
    }
}
