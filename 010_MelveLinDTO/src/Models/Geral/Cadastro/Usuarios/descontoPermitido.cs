/*
 * Holds a user's permitted discount percentages, keyed by usuario.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class descontoPermitido
    {
        [Required]
        [Key]
        public int usuario { get; set; }

        [Required]
        public int percentualDescontoPermitido { get; set; }

        public int? percentualDescontoPermitidoMO { get; set; }

        /// <summary>
        /// Unlike the two int percentages, this one is a double, so fractions such as 2.5 fit.
        /// </summary>
        public double? percentualDescontoPermitidoFranquia { get; set; }
    }
}
