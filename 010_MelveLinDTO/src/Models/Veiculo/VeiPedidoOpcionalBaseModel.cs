/*
 * Holds the four key values Empresa, Pedido, Modelo and Opcional that
 * VeiPedidoOpcionalEstruturaUpdateModel uses as IdentificadorRegistro.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPedidoOpcionalBaseModel
    {
        public int Empresa { get; set; }
        public int Pedido { get; set; }
        public string Modelo { get; set; }
        public int Opcional { get; set; }
    }
}
