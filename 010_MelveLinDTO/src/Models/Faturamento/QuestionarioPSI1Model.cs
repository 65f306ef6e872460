namespace MelveLin.DTO.Models.Faturamento
{
    public class QuestionarioPSI1Model
    {
        public string Questao { get; set; }
        public string DesQuestao { get; set; }
        public string Sim { get; set; }
        public string Nao { get; set; }
        public string SemResposta { get; set; }
    }
}
