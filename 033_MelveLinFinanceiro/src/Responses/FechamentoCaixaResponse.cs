namespace MelveLin.Financeiro.Responses
{
    /// <summary>
    /// Linha de FIN_SALDO_CAIXA: saldo de um caixa num dia.
    /// </summary>
    public class FechamentoCaixaResponse
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Caixa { get; set; }
        public DateTime DtaSaldo { get; set; }
        public double ValSaldo { get; set; }
        public string DiaEncerrado { get; set; }
    }
}
