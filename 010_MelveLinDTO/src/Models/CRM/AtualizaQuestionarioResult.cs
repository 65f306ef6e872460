namespace MelveLin.DTO.Models.CRM
{
    public class AtualizaQuestionarioResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Contato { get; set; }
        public string Questionario { get; set; }
        public DateTime DataResposta { get; set; }
        public string DescQuestionario { get; set; }
    }
}
