/*
 * Holds one result row of the below-markup search. Each row has the item, its dates, costs and
 * prices, the stock balance, and the below-markup figures for the item. Most values are nullable,
 * so a missing date or amount arrives as null rather than zero.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ListagemItensPrecoMenorMarkup
{
    public class ResponsePesquisarModel
    {
        public string ItemEstoquePub { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string DesItemEstoque { get; set; }
        public string Categoria { get; set; }
        public string DivcodRennotia { get; set; }
        public DateTime? DtaUltimaCompra { get; set; }
        public DateTime? DtaUltimaVenda { get; set; }
        /// <summary>
        /// Costs are decimal?, while public price, stock and every markup-related figure are
        /// double?, so arithmetic across the two groups needs an explicit conversion.
        /// </summary>
        public decimal? CustoMedio { get; set; }
        public decimal? CustoContabil { get; set; }
        public decimal? PrecoReposicao { get; set; }
        public double? PrecoPublicoAtual { get; set; }
        public double? SaldoEstoque { get; set; }
        public DateTime? DtaProcessamento { get; set; }
        public string NomeUsuario { get; set; }
        public double? AliquotaIcms { get; set; }
        /// <summary>
        /// These four values are stored as received; nothing in this class computes them.
        /// </summary>
        public double? PrecoMarkup { get; set; }
        public double? ValorAbaixoUnitario { get; set; }
        public double? PercentualAbaixo { get; set; }
        public double? ValorAbaixoTotal { get; set; }
    }
}
