/*
 * Maps one transaction record to the columns EMPRESA, REVENDA, TRANSACAO and DES_TRANSACAO through
 * ColumnAttribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinTransacaoModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column("TRANSACAO")]
        public int Transacao { get; set; }
        /// <summary>
        /// Required rejects null or blank text, and StringLength allows 1 to 40 characters, so a
        /// 41-character description fails validation.
        /// </summary>
        [Required]
        [StringLength(40, MinimumLength = 1)]
        [Column("DES_TRANSACAO")]
        public string DesTransacao { get; set; }
    }
}
