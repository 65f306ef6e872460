/*
 * The full stock movement record on top of its key. Quantidade is double but ValTotalItem is
 * decimal. Documento, NroOsConsumo, NumeroNotaFiscal, Contador, Ordem and DtaEnvioAlvodor may be
 * null, while the three char fields read '\0' when unset. JunMovimentoEstoqueUpdateModel copies
 * every property here one by one, so a new property must be added there too.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunMovimentoEstoqueModel : JunMovimentoEstoqueBaseModel
    {
        public long CodigoItemAlvodor { get; set; }
        public int ItemEstoque { get; set; }
        public DateTime DtaMovimento { get; set; }
        public char TipoOperacao { get; set; }
        public double Quantidade { get; set; }
        public decimal ValTotalItem { get; set; }
        public long? Documento { get; set; }
        public string Observacao { get; set; }
        public int? NroOsConsumo { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int? Contador { get; set; }
        public int? Ordem { get; set; }
        public DateTime? DtaEnvioAlvodor { get; set; }
        public char StatusEnvioAlvodor { get; set; }
        public char TipoMovimento { get; set; }
        public int IdMovimentoAlvodor { get; set; }
    }
}
