namespace MelveLin.Financeiro.Responses
{
    /// <summary>
    /// Título do caixa (FIN_TITULO tipo CX) lançado no dia de FIN_SALDO_CAIXA.
    /// </summary>
    public class MovimentoCaixaResponse
    {
        public int Titulo { get; set; }
        public int Duplicata { get; set; }
        public int Cliente { get; set; }
        public DateTime DtaEmissao { get; set; }
        public char PagarReceber { get; set; }
        public double ValTitulo { get; set; }
        public string Historico { get; set; }
        public DateTime DtaSaldo { get; set; }
        public double ValSaldo { get; set; }
        public string DiaEncerrado { get; set; }
        public int Caixa { get; set; }
    }
}
