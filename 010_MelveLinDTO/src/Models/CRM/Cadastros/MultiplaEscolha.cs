namespace MelveLin.DTO.Models.CRM.Cadastros
{
    /// <summary>
    /// One choice of a question (CAC_QUE_ESCOLHA joined to CAC_ESCOLHA for its description).
    /// </summary>
    public class MultiplaEscolha
    {
        public int empresa { get; set; }
        public long questao { get; set; }
        public long escolha { get; set; }
        public long ordemEscolha { get; set; }
        public char? checkResponder { get; set; }
        public char? enviarMensagem { get; set; }
        public decimal? nota { get; set; }
        public string desEscolha { get; set; }
    }
}
