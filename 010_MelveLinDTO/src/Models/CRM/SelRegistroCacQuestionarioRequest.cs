using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Filter of the questionnaire pick list: the company's questionnaires, with the codes
    /// already chosen in Selecionados.
    /// </summary>
    public class SelRegistroCacQuestionarioRequest : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public bool MultiplaEscolha { get; set; }
    }
}
