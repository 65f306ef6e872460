/*
 * Describes one bonus-table row keyed by Empresa and CodBonus, with each property mapped to a
 * named column and limited by DataAnnotations checks that apply when a validator runs on the
 * object.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculos
{
    public class TabelaBonus
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// COD_BONUS with up to 20 characters has the same column name and length as
        /// RequestFormula.CodBonus.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("COD_BONUS")]
        public string CodBonus { get; set; }

        [Required]
        [MaxLength(100)]
        [Column("DESC_BONUS")]
        public string DescBonus { get; set; }

        /// <summary>
        /// Range bounds are inclusive, so 99999 passes and 100000 fails.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("ORIGEM_VEIC_ESTOQUE")]
        public int OrigemVeicEstoque { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("ORIGEM_VEIC_VENDIDO")]
        public int OrigemVeicVendido { get; set; }
    }
}
