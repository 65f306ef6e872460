/*
 * Calendar entry keyed by Empresa, Revenda and date, with a one-character type and optional
 * UltimoDia and TipoFeriado flags.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerCalendarioModel
    {
        /// <summary>
        /// [Required] on non-nullable values never fails, since defaults such as 0 count as
        /// present.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public DateTime DtaCalendario { get; set; }

        [Required]
        public char TipoDaData { get; set; }

        public char? UltimoDia { get; set; }

        public char? TipoFeriado { get; set; }
    }
}
