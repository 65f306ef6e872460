namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// One row of RENNOTIA_PROCESSO_XENTRY as the XEntry grid shows it: Operacao and Situacao carry
    /// the readable labels, OperacaoXEntry and SituacaoXEntry the raw codes the grid logic tests.
    /// </summary>
    public class AtualizaXEntry
    {
        public DateTime DataUltAtualizacao { get; set; }
        public string Operacao { get; set; }
        public string Situacao { get; set; }
        public string OrderId { get; set; }
        public string Mensagem { get; set; }
        public char SituacaoXEntry { get; set; }
        public char OperacaoXEntry { get; set; }
    }
}
