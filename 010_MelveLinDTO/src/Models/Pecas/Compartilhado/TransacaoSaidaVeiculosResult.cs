namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    /// <summary>
    /// Returns the values of one exit transaction. It holds decimal bases and amounts for ICMS,
    /// IPI, freight, insurance, charges, discount and total, an ObservacaoNota text, a
    /// MotivoDesoneracao code, and several bool Campo flags along with the NotaFiscalDevolucao
    /// flag.
    /// </summary>
    public class TransacaoSaidaVeiculosResult
    {
        public decimal ValBaseIcmsRetido { get; set; }
        public decimal ValOpcionais { get; set; }
        public decimal ValIcmsRetido { get; set; }
        public string ObservacaoNota { get; set; }
        public bool DescontarValorICMSDesoneradoNota { get; set; }
        public bool CampoSomaICMSRetidoNota { get; set; }
        public bool CampoValorVeiculo { get; set; }
        public decimal ValFrete { get; set; }
        public decimal ValSeguro { get; set; }
        public decimal ValEncargosFinanceiros { get; set; }
        public decimal ValBaseIpi { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal PrecoPublico { get; set; }
        /// <summary>
        /// This is a decimal amount, while DescontarValorICMSDesoneradoNota above is the bool
        /// beside it.
        /// </summary>
        public decimal IcmsdesoneradoDescontadonota { get; set; }
        public bool CampoCalcIcmsRet { get; set; }
        public bool NotaFiscalDevolucao { get; set; }
        public bool CampoImportar { get; set; }
        public decimal ValTotal { get; set; }
        public decimal BcOperPropria { get; set; }
        public int MotivoDesoneracao { get; set; }
    }
}
