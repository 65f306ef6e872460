namespace MelveLin.DTO.Models.CRM.Cadastros
{
    /// <summary>
    /// One line of the question list of a company (CAC_QUESTAO).
    /// </summary>
    public class ListaQuestao
    {
        public long questao { get; set; }
        public string desQuestao { get; set; }
        public string tipoQuestao { get; set; }
    }
}
