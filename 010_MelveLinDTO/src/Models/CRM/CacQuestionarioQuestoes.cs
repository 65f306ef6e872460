namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// A question of a questionnaire (CAC_QUE_QUESTAO) with its description from CAC_QUESTAO.
    /// </summary>
    public class CacQuestionarioQuestoes
    {
        public int Empresa { get; set; }
        public long Questionario { get; set; }
        public long Questao { get; set; }
        public long OrdemQuestao { get; set; }
        public char? GeraGrafico { get; set; }
        public int? Grupo { get; set; }
        public char? GeraGraficoVendedor { get; set; }
        public char? QuestaoChave { get; set; }
        public string DesQuestao { get; set; }
    }
}
