namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// The PSI questions 1, 2, 6 and 10 of the internal satisfaction report: each holds its
    /// question number when the questionnaire has it, else 0.
    /// </summary>
    public class QuestionarioPSIModel
    {
        public int Questao1 { get; set; }
        public int Questao2 { get; set; }
        public int Questao6 { get; set; }
        public int Questao10 { get; set; }
    }
}
