/*
 * Requires Empresa, Revenda and Usuario, with an optional Cliente and a nullable NovoUsado
 * character.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaParametrosPropostaRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        /// <summary>
        /// Cliente is 0 when a caller leaves it out.
        /// </summary>
        public int Cliente { get; set; } = 0;
        public char? NovoUsado { get; set; }
    }
}
