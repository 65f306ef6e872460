namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// A PEC_PECA_BALCAO row of a counter sale as ConfiguraRomaneioModulo.GeraPedidoWMS reads it for the WMS order.
    /// </summary>
    public class WMSAuxiliar
    {
        public long AtendeBalcao { get; set; }
        public int? NroRomaneio { get; set; }
        public int? EstrategiaEntregaWMS { get; set; }
        public long? TransportadoraWms { get; set; }
        public char? TipoVenda { get; set; }
    }
}
