/*
 * Input for looking up a proposal's negotiations by Empresa, Revenda and Contato, with a Range
 * attribute bounding each key.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ObterPropostaNegociacaoModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Número máximo de Empresa deve estar entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "Número máximo de Revenda deve estar entre 1 e 99.")]
        public int Revenda { get; set; }

        /// <summary>
        /// Contato is a long because its upper bound, 9999999999, exceeds int.MaxValue
        /// (2147483647); a value of 0 fails Range because the lower bound is 1.
        /// </summary>
        [Required]
        [Range(1, 9999999999L, ErrorMessage = "Número máximo de Contato deve estar entre 1 e 9999999999.")]
        public long Contato { get; set; }
    }
}
