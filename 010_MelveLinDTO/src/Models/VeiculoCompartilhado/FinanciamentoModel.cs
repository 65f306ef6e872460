/*
 * Financing block of a proposal: condition, term, instalment value, type, finance company, return,
 * other, commission, TAC, plus and insurance amounts, return table, rates and finance-table code.
 * Only Tipo is non-nullable, so an otherwise empty block still carries Tipo as '\0'.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class FinanciamentoModel
    {
        public int? Condicao { get; set; }
        public int? Prazo { get; set; }
        public decimal? ValParcelas { get; set; }
        public char Tipo { get; set; }
        public int? Financeira { get; set; }
        public decimal? Retorno { get; set; }
        public double? FatorParcela { get; set; }
        public decimal? ValOutros { get; set; }
        public decimal? ValComissaoVendedor { get; set; }
        public decimal? ValRetTac { get; set; }
        public decimal? ValPlus { get; set; }
        public decimal? ValSeguro { get; set; }
        public string TabelaRetorno { get; set; }
        public double? TaxaPrestacoes { get; set; }
        public double? TaxaRetorno { get; set; }
        public string CodTabelaFin { get; set; }
        public int? Codigo { get; set; }
    }
}
