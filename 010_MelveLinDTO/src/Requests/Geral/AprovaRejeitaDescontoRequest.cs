/*
 * Validation attributes bound the numeric identifiers by digit count, leave the approval flag and
 * the four decimal amounts unchecked, and cap the free-text note at 4000 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Geral
{
    public class AprovaRejeitaDescontoRequest
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Because 9999999999 is above int.MaxValue (2147483647), every non-negative int falls
        /// within this range.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int Aprovacao { get; set; }
        public string Aprovado { get; set; }
        public decimal PerAprovado { get; set; }
        public decimal ValAprovado { get; set; }
        public decimal PerAprovadoMo { get; set; }
        public decimal ValAprovadoMo { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int UsuarioAprov { get; set; }

        [MaxLength(4000)]
        public string ObsVolta { get; set; }
    }
}
