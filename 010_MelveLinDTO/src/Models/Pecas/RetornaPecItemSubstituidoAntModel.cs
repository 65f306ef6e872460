/*
 * Returns the previous code (ItemEstoqueAnt) recorded for an item. Validation caps Empresa at 6
 * digits and ItemEstoque at 7 digits; the string has no length limit.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class RetornaPecItemSubstituidoAntModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        [Required]
        [Column("ITEM_ESTOQUE_ANT")]
        public string ItemEstoqueAnt { get; set; }
    }
}
