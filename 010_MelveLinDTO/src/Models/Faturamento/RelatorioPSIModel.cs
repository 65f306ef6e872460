/*
 * Gathers the PSI report parts: three lists and one QuestionarioPSIModel. None of them is
 * initialized, so each stays null until assigned.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class RelatorioPSIModel
    {
        public List<QuestionarioPSI1Model> QuestionarioPSI1 { get; set; }
        public List<TempPSIModel> TempPSI { get; set; }
        public QuestionarioPSIModel QuestionarioPSI { get; set; }
        public List<PesquisaSastifacaoInternaModel> PesquisaSastifacaoInterna { get; set; }
    }
}
