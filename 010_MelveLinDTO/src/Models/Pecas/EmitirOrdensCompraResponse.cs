namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Wraps a list of ConsultaOrdensCompraResponse rows, which is null until set, together with an
    /// int ItensOrdensCompra.
    /// </summary>
    public class EmitirOrdensCompraResponse
    {
        public List<ConsultaOrdensCompraResponse> ListaOrdensCommpra { get; set; }
        public int ItensOrdensCompra { get; set; }
    }
}
