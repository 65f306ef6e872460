/*
 * Request to change the counted quantity of one stock item, stating whether the count came from
 * stock or boutique.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemInventarioAtualizaQtdeModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
        public int Revenda { get; set; }

        [Required]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// A new instance starts with Quantidade 1, so leaving it unset sends a quantity of one.
        /// </summary>
        [Required]
        public double Quantidade { get; set; } = 1;

        /// <summary>
        /// The pattern must match the whole text of the number, so 0 and 1 pass while 10 or -1
        /// fail; the unset default 0 passes.
        /// </summary>
        [RegularExpression("[01]", ErrorMessage = "Apenas números entre [0...1]: 0 -> Estoque 1 -> Boutique")]
        public int OrigemContagem { get; set; }
    }
}
