/*
 * Startup settings for the order maintenance screen: a list of TipoModel options that starts
 * empty, plus boolean switches such as PedidoMontadora, AbrirPedido and ImportarOrdemCompra. Every
 * switch is false unless set.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class InicializaManutencaoPedidoModel
    {
        public List<TipoModel> Tipo { get; set; } = new List<TipoModel>();
        public bool PedidoSelrozo { get; set; }
        public bool PedidoMontadora { get; set; }
        public bool ApenasPedidosRimDrabetix { get; set; }
        public bool Forcecedor { get; set; }
        public bool AbrirPedido { get; set; }
        public bool ReabrirPedidoNaoTransmitido { get; set; }
        public bool ImportarOrdemCompra { get; set; }
        public bool TipoPedidoVW { get; set; }
        public bool PedidoPlr { get; set; }
        public bool TipoPedidoRIM { get; set; }
        public bool TipoSolicitacaoRIM { get; set; }
    }
}
