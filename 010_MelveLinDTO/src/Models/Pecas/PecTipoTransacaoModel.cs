using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecTipoTransacaoModel
    {
        /// <summary>
        /// RegularExpressionAttribute must match the whole value and accepts null or empty strings.
        /// With MaxLength(1), only one letter of the set, null or empty passes, so "G" passes and
        /// "GM" fails.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression(@"[GMKPRUXA]", ErrorMessage = "Tipos de valorizações")]
        public string Valorizacao { get; set; }

        /// <summary>
        /// Only "E" or "S" passes. Since there is no Required, a null direction also passes.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression(@"[ES]", ErrorMessage = "Use E - Entrada ou S - Saida")]
        public string Tipo { get; set; }

        [MaxLength(1)]
        [RegularExpression(@"[NTSLDAIPZ]", ErrorMessage = "Subtipos de transações")]
        public string SubtipoTransacao { get; set; }

        /// <summary>
        /// Each S/N flag is nullable and stays null when not sent. Lowercase "s" fails because the
        /// pattern is case-sensitive.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression(@"[SN]", ErrorMessage = "S - Sim ou N - Não")]
        public string? IpiVenda { get; set; }

        [MaxLength(1)]
        [RegularExpression(@"[SN]", ErrorMessage = "S - Sim ou N - Não")]
        public string? UsaPercentualAcrescDescTran { get; set; }

        [MaxLength(1)]
        [RegularExpression(@"[SN]", ErrorMessage = "S - Sim ou N - Não")]
        public string? AplicaAcrescimoCustoMedio { get; set; }

        [MaxLength(1)]
        [RegularExpression(@"[SN]", ErrorMessage = "S - Sim ou N - Não")]
        public string? AplicaAcrescimoPisCofins { get; set; }

        [MaxLength(1)]
        [RegularExpression(@"[SN]", ErrorMessage = "S - Sim ou N - Não")]
        public string? CalculaPisCofins { get; set; }

        /// <summary>
        /// The two percentages have no Range, so any double or null is accepted.
        /// </summary>
        public double? PercentualAcrescimoCustoMedio { get; set; }

        public double? PercentualAcrescimoPisCofins { get; set; }

    }
}
