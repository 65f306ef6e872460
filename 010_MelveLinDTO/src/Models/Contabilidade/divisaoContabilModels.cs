/*
 * Column-mapped division row; the properties have lowercase names, and Column attributes give the
 * uppercase column names.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Contabilidade
{
    public class divisaoContabilModels
    {
        [Required]
        [Column("EMPRESA")]
        public int empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int revenda { get; set; }

        [Required]
        [Column("TIPO_DIVISAO")]
        public string tipoDivisao { get; set; }

        [Column("DIVISAO_PAI")]
        public string? divisaoPai { get; set; }

        [Required]
        [Column("NIVEL")]
        public int nivel { get; set; }

        /// <summary>
        /// MaxLength(40) rejects descriptions over 40 characters during validation, and Required
        /// rejects null or empty text.
        /// </summary>
        [MaxLength(40)]
        [Required]
        [Column("DES_TIPO_DIVISAO")]
        public string descricaoTipoDivisao { get; set; }
    }
}
