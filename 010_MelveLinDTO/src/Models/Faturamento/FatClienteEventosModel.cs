/*
 * Client event row whose four key parts are Required and Range-bounded, plus an optional
 * DtaInclusao.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteEventosModel
    {
        /// <summary>
        /// Bounds differ per field: Empresa allows up to 999999, Revenda 99, Evento 99999 and
        /// Cliente 99999999. For example, a Revenda of 100 fails with the two-digit message.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos"), Column("EMPRESA")]
        [Required]
        public int Empresa { get; set; }

        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos"), Column("REVENDA")]
        [Required]
        public int Revenda { get; set; }

        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos"), Column("EVENTO")]
        [Required]
        public int Evento { get; set; }

        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos"), Column("CLIENTE")]
        [Required]
        public int Cliente { get; set; }

        [Column("DTA_INCLUSAO")]
        public DateTime? DtaInclusao { get; set; }
    }
}
