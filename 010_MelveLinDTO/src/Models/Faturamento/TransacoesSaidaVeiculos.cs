namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// A finished output invoice of a customer (FAT_MOVIMENTO_CAPA with FAT_TIPO_TRANSACAO.TIPO 'S'),
    /// with the values the PCC withholding base of a vehicle sale adds up.
    /// </summary>
    public class TransacoesSaidaVeiculos
    {
        public string Tipo { get; set; }
        public string SubtipoTransacao { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal? TotalServicos { get; set; }
        public decimal? TotMercadoria { get; set; }
        public decimal? ValBasePcc { get; set; }
        public decimal? ValCsll { get; set; }
        public decimal? ValCofinsSubstTributa { get; set; }
        public decimal? ValPisSubstTributaria { get; set; }
        public decimal? ValImpostoRenda { get; set; }
        public decimal? ValFrete { get; set; }
        public decimal? ValSeguro { get; set; }
        public decimal? ValEmbalagem { get; set; }
        public decimal? ValEncargosFinanceiros { get; set; }
    }
}
