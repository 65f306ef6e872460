/*
 * Describes one stock item line with its invoice keys, quantity, tax codes and values.
 * NumeroNotaFiscal, SerieNotaFiscal, TipoTransacao and Contador are the same four fields that
 * ReimprimeNfRequest carries.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ItemEntradaSimplificadoModel
    {
        public int ItemEstoque { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Ordem { get; set; }
        public string Pedido { get; set; }
        /// <summary>
        /// Nullable, so null marks a line with no NroOs, as distinct from zero.
        /// </summary>
        public int? NroOs { get; set; }
        public string ItemEstoquePub { get; set; }
        /// <summary>
        /// Quantidade is a double, while the money fields below are decimal.
        /// </summary>
        public double Quantidade { get; set; }
        public int NfeNumeroAdicao { get; set; }
        public long PosicaoFiscal { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public string DesItemEstoque { get; set; }
        /// <summary>
        /// ValFrete and ValCreditoIcmsSimplesNac may be null; ValTotalNotaItem may not, and it
        /// defaults to 0.
        /// </summary>
        public decimal? ValFrete { get; set; }
        public decimal? ValCreditoIcmsSimplesNac { get; set; }
        public string Calculado { get; set; }
        public int CodigoLivrofiscal { get; set; }
        public string CodtributacaoAux { get; set; }
        public string CstNfEntrada { get; set; }
        public string ItemEdicao { get; set; }
        public string OrigemCstNfEntrada { get; set; }
        public decimal ValTotalNotaItem { get; set; }
    }
}
