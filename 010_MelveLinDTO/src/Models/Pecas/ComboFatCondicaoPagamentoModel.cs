namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Pairs a CodCondicao code with its DesCondicao text.
    /// </summary>
    public class ComboFatCondicaoPagamentoModel
    {
        public int CodCondicao { get; set; }
        public string DesCondicao { get; set; }
    }
}
