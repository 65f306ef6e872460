namespace MelveLin.DTO.Models.Faturamento
{
    public class RelatorioPSIModel
    {
        public List<string> QuestionarioPSI1 { get; set; }
        public List<TempPSIModel> TempPSI { get; set; }
        public string QuestionarioPSI { get; set; }
        public List<PesquisaSastifacaoInternaModel> PesquisaSastifacaoInterna { get; set; }
    }
}
