/*
 * Identifies a banco by Empresa, Revenda and Banco, each mapped to its column. Every range starts
 * at 0, so zero is accepted, and the upper limits cap the digit count: 1000000 for Empresa fails
 * with seven digits.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro.Compartilhado
{
    public class FinBancoIdentificadorModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("BANCO")]
        public int Banco { get; set; }

    }
}
