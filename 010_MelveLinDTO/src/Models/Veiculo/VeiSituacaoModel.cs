/*
 * Defines a situation record whose rules live entirely in DataAnnotations attributes. It has
 * required codes with fixed lengths, three one-character flags that accept any character, and
 * optional flags limited to N or S. Empresa and PrazoConsideraVD are plain ints, so their
 * attributes never reject them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiSituacaoModel
    {
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// StringLength 2 with a minimum of 1 accepts "A" or "AB" and rejects "ABC". An empty
        /// string is already rejected by [Required].
        /// </summary>
        [Required]
        [StringLength(2, MinimumLength = 1)]
        public string Situacao { get; set; }

        [Required]
        [StringLength(40, MinimumLength = 1)]
        public string DesSituacao { get; set; }

        [Required]
        public string Localizacao { get; set; }

        /// <summary>
        /// Each of the three Disp flags here must be exactly one character, but any character
        /// passes, not only N or S.
        /// </summary>
        [Required]
        [StringLength(1, MinimumLength = 1)]
        public string DispVenda { get; set; }

        [Required]
        [StringLength(1, MinimumLength = 1)]
        public string DispGarantia { get; set; }

        [Required]
        [StringLength(1, MinimumLength = 1)]
        public string DispOutraSaida { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole value, so only "N" or "S" pass. Null or
        /// empty also pass because the attribute skips them, which is consistent with MinimumLength
        /// 0.
        /// </summary>
        [StringLength(1, MinimumLength = 0)]
        [RegularExpression("[NS]", ErrorMessage = "N -> Não  S -> Sim")]
        public string AceitaLancamento { get; set; }

        [StringLength(1, MinimumLength = 0)]
        [RegularExpression("[NS]", ErrorMessage = "N -> Não  S -> Sim")]
        public string AutorizarAbrirOSExt { get; set; }

        [StringLength(1, MinimumLength = 0)]
        [RegularExpression("[NS]", ErrorMessage = "N -> Não  S -> Sim")]
        public string AutorizarAbrirOSInt { get; set; }

        [StringLength(1, MinimumLength = 0)]
        [RegularExpression("[NS]", ErrorMessage = "N -> Não  S -> Sim")]
        public string AutorizarAbrirOSRev { get; set; }

        [StringLength(1, MinimumLength = 0)]
        [RegularExpression("[NS]", ErrorMessage = "N -> Não  S -> Sim")]
        public string AutorizarAbrirOSGar { get; set; }

        /// <summary>
        /// This int has no validation and holds 0 unless it is set.
        /// </summary>
        public int PrazoConsideraVD { get; set; }

        [StringLength(1, MinimumLength = 0)]
        [RegularExpression("[NS]", ErrorMessage = "N -> Não  S -> Sim")]
        public string DispEntrada { get; set; }

        /// <summary>
        /// Optional, up to 30 characters, and null passes.
        /// </summary>
        [StringLength(30, MinimumLength = 0)]
        public string StatusSalesforce { get; set; }

    }
}
