/*
 * One payment line of a proposal's negotiation, identified by empresa, revenda, proposta,
 * negociacao and NumeroPagamento. Besides the condition and the amount, it carries optional links
 * to an evaluation, a receivable title, a client and an origin. It also holds a block of
 * finance-company figures (instalments, returns, commission, TAC, plus, insurance, table and
 * rates) and a consortium group, quota and administrator. Every field after ValPagamento is
 * nullable or a reference type, so a plain payment can leave the finance and consortium blocks
 * empty.
 */
using System;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class DadosPagamento
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
        public int NumeroPagamento { get; set; }
        public int Condicao { get; set; }
        public string DesCondicao { get; set; }
        public decimal ValPagamento { get; set; }
        public string Identificacao { get; set; }
        public int? Avaliacao { get; set; }
        public string DesPagamento { get; set; }
        public DateTime? DtaVencimento { get; set; }
        public int? RevendaTitulo { get; set; }
        public long? Titulo { get; set; }
        public string Duplicata { get; set; }
        public int? Cliente { get; set; }
        public string Tipo { get; set; }
        public int? Origem { get; set; }
        public string DesOrigem { get; set; }
        /// <summary>
        /// Financeira, ValParcelas, FatorParcela, TabelaRetorno, CodTabelaFin, Codigo and
        /// TaxaRetorno match FinanciamentoModel by name and type, so name-based mapping copies them
        /// directly; the other finance fields have different names there.
        /// </summary>
        public int? Financeira { get; set; }
        public char? Alienacao { get; set; }
        public int? QtdParcelas { get; set; }
        public decimal? ValParcelas { get; set; }
        public decimal? ValRetornoFinanc { get; set; }
        public decimal? ValOutrosRetFin { get; set; }
        public decimal? ValComissaoFin { get; set; }
        public decimal? ValRetTacFin { get; set; }
        public decimal? ValPlusFin { get; set; }
        public decimal? ValSeguroFin { get; set; }
        public string TabelaRetorno { get; set; }
        public double? TaxaFinanc { get; set; }
        public double? FatorParcela { get; set; }
        public string CodTabelaFin { get; set; }
        public int? Codigo { get; set; }
        public double? TaxaRetorno { get; set; }
        /// <summary>
        /// TipoPagamento is a nullable char, unlike the string Tipo above it.
        /// </summary>
        public char? TipoPagamento { get; set; }
        public int? GrupoConsorcioNegoc { get; set; }
        public int? CotaConsorcioNegoc { get; set; }
        public int? AdministradoraConsorcioNegoc { get; set; }
    }
}
