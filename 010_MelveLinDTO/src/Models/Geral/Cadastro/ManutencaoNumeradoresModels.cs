/*
 * Describes one row with two ints, two length-limited strings and proximoNumero, mapped to columns
 * by Column attributes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral.Cadastro
{
    public class ManutencaoNumeradoresModels
    {
        [Required]
        [Column("EMPRESA")]
        public int empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int revenda { get; set; }

        /// <summary>
        /// numerador must hold 1 to 30 characters and tabela 1 to 100; Required also rejects
        /// whitespace-only text.
        /// </summary>
        [StringLength(30, MinimumLength = 1)]
        [Required]
        [Column("NUMERADOR")]
        public string numerador { get; set; }

        [StringLength(100, MinimumLength = 1)]
        [Required]
        [Column("TABELA")]
        public string tabela { get; set; }

        /// <summary>
        /// Required cannot fail on an int, so 0 or negative values pass.
        /// </summary>
        [Required]
        [Column("PROXIMO_NUMERO")]
        public int proximoNumero { get; set; }
    }
}
