using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro.Compartilhado
{
    /// <summary>
    /// Filters banks by company, branch and active status.
    /// </summary>
    public class FiltroFinBancoModel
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
        /// The pattern "[SNT]" is checked against the whole text, so a single 'S', 'N' or 'T'
        /// matches, as the message says; a char is also converted
        /// to text before matching.
        /// </summary>
        [RegularExpression("[SNT]", ErrorMessage = "O campo aceita apenas os valores 'S', 'N' ou 'T'.")]
        public char Ativo { get; set; }
    }
}
