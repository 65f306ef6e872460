namespace MelveLin.DTO.Models.CRM.Cadastros
{
    /// <summary>
    /// Description and type of the question that justifies another (CAC_QUESTAO).
    /// </summary>
    public class QuestaoJustificativa
    {
        public string DesQuestao { get; set; }
        public string TipoQuestao { get; set; }
    }
}
