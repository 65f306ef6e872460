/*
 * Integer counts of Sim, Nao and SemResposta answers for one Questao, with its DesQuestao text.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class QuestionarioPSI1Model
    {
        public int Questao { get; set; }
        public string DesQuestao { get; set; }
        public int Sim { get; set; }
        public int Nao { get; set; }
        public int SemResposta { get; set; }
    }
}
