/*
 * Carries a set of settings as one-character strings and two double percentages. Each string pairs
 * MaxLength(1) with a single-character pattern. Null or empty passes both, "S" passes, and "SN"
 * fails both. When the pattern fails, the ErrorMessage text replaces the default message.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatTipoTransacaoPecModel
    {
        [MaxLength(1)]
        [RegularExpression("[GMPRU]", ErrorMessage = "Tipos de valorizações")]
        public string? Valorizacao { get; set; }

        [MaxLength(1)]
        [RegularExpression("[ES]", ErrorMessage = "Use E - Entrada ou S - Saida")]
        public string? Tipo { get; set; }

        /// <summary>
        /// This pattern allows nine letters, a wider set than the five accepted on SubtipoTransacao
        /// in the char-based models.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression("[NTSLDAIPZ]", ErrorMessage = "Subtipos de transações")]
        public string? SubtipoTransacao { get; set; }


        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "S - Sim ou N - Não")]
        public string? IpiVenda { get; set; }

        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "S - Sim ou N - Não")]
        public string? UsaPercentualAcrescDescTran { get; set; }

        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "S - Sim ou N - Não")]
        public string? AplicaAcrescimoCustoMedio { get; set; }

        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "S - Sim ou N - Não")]
        public string? AplicaAcrescimoPisCofins { get; set; }

        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "S - Sim ou N - Não")]
        public string? CalculaPisCofins { get; set; }

        /// <summary>
        /// The percentages are double here, unlike the decimal fields of FatTipoTransacaoModel, and
        /// nothing bounds them.
        /// </summary>
        public double? PercentualAcrescimoCustoMedio { get; set; }

        public double? PercentualAcrescimoPisCofins { get; set; }

    }
}
