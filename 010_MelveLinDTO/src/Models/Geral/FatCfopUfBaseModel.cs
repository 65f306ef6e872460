/*
 * Holds the four key columns, each mapped by its Column name, that FatCfopUfModel and the update
 * models build on; each Range rejects negatives and caps the digit count.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class FatCfopUfBaseModel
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
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("CODFISCAL_OPERACAO")]
        public int CodfiscalOperacao { get; set; }

        /// <summary>
        /// MaxLength(2) limits Uf to two characters, and Required fails on null and, by default, on
        /// an empty string.
        /// </summary>
        [Required]
        [MaxLength(2)]
        [Column("UF")]
        public string Uf { get; set; }
    }
}
