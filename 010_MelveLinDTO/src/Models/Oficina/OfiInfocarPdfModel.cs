/*
 * Maps a PDF request row. OfiInfocarPdfBaseModel holds only the ID_SOLICITACAO key, and
 * OfiInfocarPdfModel adds the chassis, plate, date, protocol and status.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiInfocarPdfBaseModel
    {
        /// <summary>
        /// Range(0, 999999999) limits the id to nine digits and rejects negatives. For example,
        /// 1000000000 fails with the message shown.
        /// </summary>
        [Required]
        [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
        [Column("ID_SOLICITACAO")]
        public int IdSolicitacao { get; set; }
    }

    public class OfiInfocarPdfModel : OfiInfocarPdfBaseModel
    {
        [MaxLength(30)]
        [Column("CHASSI")]
        public string? Chassi { get; set; }

        [MaxLength(7)]
        [Column("PLACA")]
        public string? Placa { get; set; }

        [Required]
        [Column("DTA_CONSULTA")]
        public DateTime DtaConsulta { get; set; }

        [MaxLength(50)]
        [Column("PROTOCOLO")]
        public string? Protocolo { get; set; }

        /// <summary>
        /// A nullable single char, so a row can lack a STATUS entirely.
        /// </summary>
        [Column("STATUS")]
        public char? Status { get; set; }
    }
}
