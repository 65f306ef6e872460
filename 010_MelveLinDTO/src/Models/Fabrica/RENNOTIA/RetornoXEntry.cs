namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// State of the XEntry tab: whether it is shown, its rows, and which of send / resend is
    /// offered for the last row.
    /// </summary>
    public class RetornoXEntry
    {
        public bool HabilitaAbaXEntry { get; set; }
        public List<AtualizaXEntry> DadosXEntry { get; set; }
        public bool DesabilitouXEntry { get; set; }
        public bool EnviaXEntry { get; set; }
        public bool ReenviaXEntry { get; set; }
    }
}
