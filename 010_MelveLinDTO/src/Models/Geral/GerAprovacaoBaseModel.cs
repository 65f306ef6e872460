/*
 * Holds the key shared by approval models: Empresa, Revenda and Aprovacao.
 * GerAprovacaoCompletaModel extends it, and [Column] names the upper-case database column for each
 * property.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerAprovacaoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// The upper bound is larger than int allows, so Aprovacao is long. RangeAttribute has no
        /// long overload, so these bounds are taken as doubles.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("APROVACAO")]
        public long Aprovacao { get; set; }
    }
}
