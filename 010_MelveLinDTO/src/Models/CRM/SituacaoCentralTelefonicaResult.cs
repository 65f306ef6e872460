namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Current exchange situation: Livre and Ocupado flags, description text and a Tipo char.
    /// </summary>
    public class SituacaoCentralTelefonicaResult
    {
        public bool Livre { get; set; }
        public bool Ocupado { get; set; }
        public string DescricaoSituacaoAtual { get; set; }
        public char Tipo { get; set; }
    }
}
