namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMovimentoItemEntradaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public double Quantidade { get; set; }
        public int? ItemEstoque { get; set; }
        public string Pedido { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public decimal ValTotalNotaItem { get; set; }
        public string CodEanGtin { get; set; }
        public string CodEanribGtin { get; set; }
        public int? RevendaPedido { get; set; }
        public decimal? ValIcmsPartilUfRem { get; set; }
        public decimal? ValIcmsPartilUfDest { get; set; }
        public decimal? ValBcicmsUfDest { get; set; }
        public decimal? ValBcFcp { get; set; }
        public decimal? ValIcmsCombPobreza { get; set; }
        public decimal? ValCustoMedio { get; set; }
        public string CodigoFci { get; set; }
        public string CodigoFciItemRevenda { get; set; }
        public string CodtributacaoItem { get; set; }
        public int Ordem { get; set; }
        public decimal? ValDescontoIrrf { get; set; }
        public string PrcImportacaoCiItemRevenda { get; set; }
        public string PrcImportacaoCi { get; set; }
        public char Calculado { get; set; }
        public string CodfiscalOperacao { get; set; }
        public decimal ValDesconto { get; set; }
        public string NfeNumeroDi { get; set; }
        public string NfeNumeroAdicao { get; set; }
        public string NfeSeqAdicao { get; set; }
    }
}
