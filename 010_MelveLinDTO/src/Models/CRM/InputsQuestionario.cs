namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// The brand-dependent flags the questionnaire screen shows (H3S code, MyLorneren, the label
    /// of the survey type and the DRARORO parameters).
    /// </summary>
    public class InputsQuestionario
    {
        public bool CodigoH3S { get; set; }
        public bool CodigoMyLorneren { get; set; }
        public string NomeTipoPesquisa { get; set; }
        public bool MostraParametrosDraroro { get; set; }
    }
}
