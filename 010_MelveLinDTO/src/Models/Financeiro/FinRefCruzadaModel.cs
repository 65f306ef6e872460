/*
 * A cross-reference record keyed by company, reseller and reference number, plus type and
 * charge-type codes. It carries optional accounting and apportionment codes for many kinds of
 * amount, such as value, discount, fine, retained taxes and card fee. Only the key ints and the
 * three code strings are marked required, and every other field is nullable and may stay null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinRefCruzadaModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int RefCruzada { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, and StringLength caps the
        /// length at 2, so MinimumLength = 0 never decides anything: "AB" passes, while "" and
        /// "ABC" fail.
        /// </summary>
        [Required]
        [StringLength(2, MinimumLength = 0)]
        public string Tipo { get; set; }
        /// <summary>
        /// The same rule with a cap of 1: "R" passes and "RC" fails.
        /// </summary>
        [Required]
        [StringLength(1, MinimumLength = 0)]
        public string TipoCobranca { get; set; }

        /// <summary>
        /// Contabil* and Rateio* fields mostly come in pairs for each amount kind. Nothing here
        /// requires both fields of a pair to be set together, and ContabilCartorio has no Rateio
        /// partner.
        /// </summary>
        public int? Caixa { get; set; }
        public int? Banco { get; set; }
        public int? Origem { get; set; }
        public int? ContabilValor { get; set; }
        public int? ContabilDesconto { get; set; }
        public int? ContabilAcrescimo { get; set; }
        public int? ContabilMulta { get; set; }
        public int? RateioValor { get; set; }
        public int? RateioDesconto { get; set; }
        public int? RateioAcrescimo { get; set; }
        public int? RateioMulta { get; set; }
        public int? ContabilINSSRetido { get; set; }
        public int? ContabilPISRetido { get; set; }
        public int? ContabilCofinsRetido { get; set; }
        public int? ContabilCSLL { get; set; }
        public int? RateioINSSRetido { get; set; }
        public int? RateioPISRetido { get; set; }
        public int? RateioCofinsRetido { get; set; }
        public int? RateioCSLL { get; set; }
        public int? ContabilContribuicao { get; set; }
        public int? ContabilBonus { get; set; }
        public int? ContabilFloorPlan { get; set; }
        public int? ContabilHoldBack { get; set; }
        public int? RateioContribuicao { get; set; }
        public int? RateioBonus { get; set; }
        public int? RateioFloorPlan { get; set; }
        public int? RateioHoldBack { get; set; }
        public int? ContabilPis { get; set; }
        public int? ContabilConfis { get; set; }
        public int? RateioPis { get; set; }
        public int? RateioCofins { get; set; }
        public int? ContabilISSQNRetido { get; set; }
        public int? RateioISSQNRetido { get; set; }

        /// <summary>
        /// A two-character code validated the same way as Tipo.
        /// </summary>
        [Required]
        [StringLength(2, MinimumLength = 0)]
        public string TipoOperacao { get; set; }
        public int? ContabilcmsRetRessarcir { get; set; }
        public int? RateioICMSRetRessarcir { get; set; }
        /// <summary>
        /// These two are double? while their neighbours are int?, so a fractional value can be held
        /// here but not in the int fields.
        /// </summary>
        public double? ContabilDifIcmsReduzido { get; set; }
        public double? RateioDifIcmsReduzido { get; set; }
        public int? ContabilIcmsRetido { get; set; }
        public int? RateioIcmsRetido { get; set; }
        public int? ContabilTaxaAdmCartao { get; set; }
        public int? RateioTaxaAdmCartao { get; set; }
        public int? ContabilContribRetidas { get; set; }
        public int? RateioContribRetidas { get; set; }
        public int? ContabilSomaMei { get; set; }
        public int? RateioSomaMei { get; set; }
        public int? ContabilCartorio { get; set; }
        public int? ContabilIcmsRetidoRecolher { get; set; }
        public int? RateioIcmsRetidoRecolher { get; set; }
        public int? ContabilInssRetidoEmpresa { get; set; }
        public int? RateioInssRetidoEmpresa { get; set; }
    }
}
