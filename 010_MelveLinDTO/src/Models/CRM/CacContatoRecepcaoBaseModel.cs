/*
 * Base record of a contact reception: the Empresa, Revenda and Contato key plus the reception
 * date. Each property carries its uppercase column name, and the numeric fields also carry a
 * digit-count range.
 */
using MelveLin.Utils;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// DtaRecepcao is a non-nullable DateTime, so Required never rejects it; an unset value is
    /// DateTime.MinValue.
    /// </summary>
    public class CacContatoRecepcaoBaseModel
    {
        /* EMPRESA */
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /* REVENDA */
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /* CONTATO */
        [Required]
        [Range((double)0, (double)9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public Int64 Contato { get; set; }
        /* DTA_RECEPCAO */
        [Required]
        [Column("DTA_RECEPCAO")]
        public DateTime DtaRecepcao { get; set; }
    }
}
