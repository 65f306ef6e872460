/*
 * Maps a multiple-choice option row, keyed by company and choice code, with its description text,
 * a one-letter type and an optional psi value, all checked through data annotations.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// The upper bound 9_999999999 does not fit in an int, so the escolha Range uses its double
    /// overload. tipoEscolha must be exactly D or E, because the pattern matches the whole string
    /// and MaxLength allows one character.
    /// </summary>
    public class CacMultiplaEscolhaModel
    {

        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Valores permitidos são dentre 1 e 999999.")]
        [Column("EMPRESA")]
        public int empresa { get; set; }

        /// <summary>
        /// Código da escolha
        /// </summary>
        [Required]
        [Range(0, 9_999999999, ErrorMessage = "Valores permitidos são dentre 1 e 9999999999.")]
        [Column("ESCOLHA")]
        public int escolha { get; set; }

        /// <summary>
        /// Descrição da escolha
        /// </summary>       
        [Required]
        [MaxLength(2000, ErrorMessage = "Máximo de 2000 caracteres permitido.")]
        [Column("DES_ESCOLHA")]
        public string desEscolha { get; set; }

        /// <summary>
        /// Tipo da escolha (D - Ordenado ou E - Multiplo)
        /// </summary>       
        [Required]
        [MaxLength(1, ErrorMessage = "Máximo de 1 caracter permitido.")]
        [RegularExpression("[ED]", ErrorMessage = "Apenas os caracteres D ou E são permitidos.")]
        [Column("TIPO_ESCOLHA")]
        public string tipoEscolha { get; set; }

        /// <summary>
        /// psi is nullable, and a null value skips the 1 to 99 range check.
        /// </summary>
        [Range(1, 99, ErrorMessage = "Valores permitidos são dentre 1 e 99.")]
        [Column("PSI")]
        public int? psi { get; set; }
    }
}
