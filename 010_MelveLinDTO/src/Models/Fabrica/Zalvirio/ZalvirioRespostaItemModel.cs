namespace MelveLin.DTO.Models.Fabrica.Zalvirio
{
    /// <summary>
    /// One answer of the questionnaire (CAC_RESPOSTA_ITEM): question, choice, optional text and an optional
    /// justification stored as a second answer row.
    /// </summary>
    public class ZalvirioRespostaItemModel
    {
        public int Questao { get; set; }
        public int Escolha { get; set; }
        public string Descricao { get; set; }
        public ZalvirioRespostaItemModel Justificativa { get; set; }
    }
}
