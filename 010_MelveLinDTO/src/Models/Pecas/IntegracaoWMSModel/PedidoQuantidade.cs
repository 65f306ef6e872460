/*
 * WMS address and port with a client reference and an item code.
 */
namespace MelveLin.DTO.Models.Pecas.IntegracaoWMSModel
{
    public class PedidoQuantidade
    {
        public string IpWms { get; set; }
        public string Porta { get; set; }
        public string ReferenciaCliente { get; set; }
        public string CodigoItem { get; set; }
    }
}
