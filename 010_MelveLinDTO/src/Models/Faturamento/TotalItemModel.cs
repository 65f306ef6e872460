/*
 * Holds the per-item totals of an invoice line: quantities, real and invoice value, cost figures,
 * discounts, freight and insurance, ICMS including deferred, shared, withheld and poverty fund
 * amounts, IPI, PIS, COFINS and their withheld forms, three currency pairs, packaging,
 * withholdings and financial charges. Only Ordem is required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
	public class TotalItemModel
    {
        /// <summary>
        /// Nullable, so a line that has no stock item can still be totalled.
        /// </summary>
        public int? ItemEstoque { get; set; }

        /// <summary>
        /// Range(0, 99999) caps the line order at 99,999; Required on a non-nullable int cannot
        /// fail, so 0 passes.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Ordem { get; set; }

        /// <summary>
        /// QtdItem is int? while QtdTotal below is decimal?, so only the total can hold fractional
        /// quantities.
        /// </summary>
        public int? QtdItem { get; set; }

        public decimal? ValTotalRealItem { get; set; }

        public decimal? ValTotalNotaItem { get; set; }

        public decimal? ValCustoMedio { get; set; }

        public decimal? ValCustoMedioSemIcmsret { get; set; }

        public decimal? QtdTotal { get; set; }

        public decimal? ValDesconto { get; set; }

        /// <summary>
        /// Percentage and value of the discount are kept apart, so either one can be supplied.
        /// </summary>
        public decimal? PerDesconto { get; set; }

        public decimal? ValFrete { get; set; }

        public decimal? ValSeguro { get; set; }

        public decimal? ValFretePf { get; set; }

        public decimal? ValIcmsFretePf { get; set; }

        public decimal? ValIcms { get; set; }

        /// <summary>
        /// The deferred, state-sharing and destination ICMS fields each stay null unless set.
        /// </summary>
        public decimal? ValIcmsDiferido { get; set; }

        public decimal? ValIcmsPartilUfRem { get; set; }

        public decimal? ValIcmsPartilUfDest { get; set; }

        public decimal? ValBcicmsUfDest { get; set; }

        public decimal? ValIcmsCombPobreza { get; set; }

        public decimal? ValBcFcp { get; set; }

        public decimal? ValIpi { get; set; }

        public decimal? ValBaseIpi { get; set; }

        public decimal? ValCustoReposicao { get; set; }

        public decimal? ValCustoReposicaoAprazo { get; set; }

        public decimal? ValDeveria { get; set; }

        /// <summary>
        /// Cost and value are each kept in three currencies, with a nullable field for each pair.
        /// </summary>
        public decimal? ValCustoMoeda1 { get; set; }

        public decimal? ValCustoMoeda2 { get; set; }

        public decimal? ValCustoMoeda3 { get; set; }

        public decimal? ValMoeda1 { get; set; }

        public decimal? ValMoeda2 { get; set; }

        public decimal? ValMoeda3 { get; set; }

        public decimal? ValEmbalagem { get; set; }

        public decimal? ValDescontoIrrf { get; set; }

        /// <summary>
        /// Withheld ICMS base and value sit with the FCP-ST pair, and each field can be set on its
        /// own.
        /// </summary>
        public decimal? ValBaseIcmRetido { get; set; }

        public decimal? ValIcmsRetido { get; set; }

        public decimal? ValFcpSt { get; set; }

        public decimal? ValBcfcpSt { get; set; }
        
        public decimal? BasePis { get; set; }

        public decimal? BaseIcms { get; set; }

        public decimal? BaseCofins { get; set; }

        public decimal? ValPis { get; set; }

        public decimal? ValCofins { get; set; }

        public decimal? BaseIcmsAuxOutros { get; set; }

        public decimal? ValorIcmsAuxOutros { get; set; }

        /// <summary>
        /// Substitution base and value for PIS and COFINS are kept apart from the ordinary BasePis
        /// and ValPis.
        /// </summary>
        public decimal? ValBasePisSt { get; set; }

        public decimal? ValPisSubtributaria { get; set; }

        public decimal? ValBaseCofinsSt { get; set; }

        public decimal? ValCofinsSubstTributaria { get; set; }

        public decimal? ValCsll { get; set; }

        public decimal? ValBasePcc { get; set; }

        /// <summary>
        /// As with every amount in this class, null means the figure was not computed, which
        /// differs from zero.
        /// </summary>
        public decimal? ValEncargosFinanceiros { get; set; }
    }
}
