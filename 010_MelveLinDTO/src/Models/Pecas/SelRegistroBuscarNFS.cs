namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Filter of the selection dialog that looks an invoice up by its number and series.
    /// </summary>
    public class SelRegistroBuscarNFS
    {
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string Selecionados { get; set; }
    }
}
