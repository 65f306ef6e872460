/*
 * All four identifiers are nullable ints marked Required, so a missing value fails validation
 * instead of silently defaulting to zero, and each is bounded by digit count.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Geral
{
    public class BuscaAprovacoesPendentesRequest
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int? Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int? Revenda { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int? CodigoUsuario { get; set; }

        /// <summary>
        /// 9999999999 lies above int.MaxValue, so any non-negative int passes this range.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int? CodigoAprovacao { get; set; }
    }
}
