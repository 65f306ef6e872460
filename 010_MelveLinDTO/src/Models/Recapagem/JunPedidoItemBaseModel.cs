/*
 * The JunPedidoCapa key fields Empresa, Revenda and Pedido, plus a Sequencia, together identify a
 * JunPedidoItem record.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunPedidoItemBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Pedido { get; set; }
        public int Sequencia { get; set; }
    }
}
