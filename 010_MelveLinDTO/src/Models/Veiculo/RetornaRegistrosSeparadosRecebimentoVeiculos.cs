namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Receiving operation fields kept as separate strings. All are nullable except TipoTransacao,
    /// which is the only one declared without "?".
    /// </summary>
    public class RetornaRegistrosSeparadosRecebimentoVeiculos
    {
        public string? TransacaoOperacao { get; set; } // "SELECT transacao, desTransacao, uf, codfiscal, desCodfiscal, tributacao from TransacoesREC WHERE subtipoTransacao IN ('N', 'I', 'C', 'D') and Tipo = 'V' AND SITUACAO <> 'IN'
        public string? DesTransacaoOperacao { get; set; }
        public string? UfOperacao { get; set; }
        public string? CodigoCfoOperacao { get; set; }
        public string? DescricaoCfoOperacao { get; set; }
        public string? TributacaoOperacao { get; set; }
        public string? SubtipoTransacao { get; set; }
        public string TipoTransacao { get; set; }
    }
}
