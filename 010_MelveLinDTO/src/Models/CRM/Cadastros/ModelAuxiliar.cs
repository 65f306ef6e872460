namespace MelveLin.DTO.Models.CRM.Cadastros
{
    /// <summary>
    /// Filter of the choice selection of a question: the company's choices (CAC_ESCOLHA) not yet
    /// linked to the question (CAC_QUE_ESCOLHA).
    /// </summary>
    public class ModelAuxiliar
    {
        public int Empresa { get; set; }
        public long Questao { get; set; }
        public string Selecionados { get; set; }
    }
}
