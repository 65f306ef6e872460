/*
 * Holds nullable decimal totals for one item: real and invoice value, ICMS and withheld ICMS bases
 * and amounts, exempt and other values, PIS, COFINS and average cost.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AtualizaCapaInventarioModel
    {
        /// <summary>
        /// Every amount is decimal? so an absent figure stays null and can be told apart from an
        /// explicit zero.
        /// </summary>
        public decimal? ValTotalRealItem { get; set; }
        public decimal? ValTotalNotaItem { get; set; }
        public decimal? BaseIcms { get; set; }
        public decimal? ValIcms { get; set; }
        public decimal? ValIsento { get; set; }
        public decimal? ValOutros { get; set; }
        public decimal? ValBaseIcmRetido { get; set; }
        public decimal? ValIcmsRetido { get; set; }
        /// <summary>
        /// These two Aux fields and the pair below are kept apart from ValBaseIcmRetido and
        /// ValIcmsRetido, so each figure can be set on its own.
        /// </summary>
        public decimal? BaseIcmsRetidoUnitarioAux { get; set; }
        public decimal? ValIcmsRetidoUnitarioAux { get; set; }
        public decimal? BaseIcmsAuxOutros { get; set; }
        public decimal? ValorIcmsAuxOutros { get; set; }
        public decimal? BasePis { get; set; }
        public decimal? ValPis { get; set; }
        public decimal? BaseCofins { get; set; }
        public decimal? ValCofins { get; set; }
        public decimal? ValCustoMedio { get; set; }
        public decimal? ValCustoMedioSemIcmsret { get; set; }
    }
}
