/*
 * Maps one row to properties through [Column], using upper-case column names. Empresa, Revenda,
 * TipoTransacao and CodigoTributacao are required, while CstIpi, EnquadramentoIpi and Cliente are
 * nullable and may be absent.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatEnquadramentoIPIModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Validation rejects null, empty or whitespace-only text here, and any text longer than
        /// three characters.
        /// </summary>
        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [Required]
        [Column("CODIGO_TRIBUTACAO")]
        public int CodigoTributacao { get; set; }

        [Column("CST_IPI")]
        public int? CstIpi { get; set; }

        [Column("ENQUADRAMENTO_IPI")]
        public int? EnquadramentoIpi { get; set; }

        [Column("CLIENTE")]
        public int? Cliente { get; set; }

    }
}
