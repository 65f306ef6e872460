/*
 * Carries one record keyed by a dealer id and a base date. Date parts are ints, day totals and
 * holiday values are strings, and the shift, meal and update times carry Required and MaxLength
 * limits for a DataAnnotations validator. Nothing here derives one value from another.
 */
using System;

using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaRelBiQuadroOficinaResult
    {
        public DateTime DateBase { get; set; }

        public string DealerId { get; set; }

        public int Ano { get; set; }
        public int Mes { get; set; }
        public int Quarter { get; set; }
        public int SemanaAno { get; set; }
        public int SemanaMes { get; set; }

        public string MesNome { get; set; }
        public string MesAno { get; set; }
        public string DiaNome { get; set; }
        public string QuarterNum { get; set; }
        public string FeriadosNacionais { get; set; }
        public string FeriadosLocais { get; set; }
        public string FdsFeriados { get; set; }
        public string TotalSabados { get; set; }
        public string TotalFeriados { get; set; }

        /// <summary>
        /// Required rejects null, empty or whitespace-only strings. MaxLength(16) passes 16
        /// characters and fails 17. The same pair recurs on each string below.
        /// </summary>
        [Required]
        [MaxLength(16)]
        public string TotalDiasUteis { get; set; }

        [Required]
        [MaxLength(16)]
        public string WeekYear { get; set; }

        /// <summary>
        /// These four times are DateTime, while the later shift and dinner times are strings, so
        /// those are neither parsed nor ordered here.
        /// </summary>
        [Required]
        public DateTime InicioExpediente { get; set; }
        [Required]
        public DateTime AlmocoIn { get; set; }
        [Required]
        public DateTime AlmocoOut { get; set; }
        [Required]
        public DateTime TerminoExpediente { get; set; }

        [Required]
        [MaxLength(16)]
        public string SegundoTurnoIn { get; set; }
        [Required]
        [MaxLength(16)]
        public string SegundoTurnoOut { get; set; }

        [Required]
        [MaxLength(16)]
        public string JantarIn { get; set; }
        [Required]
        [MaxLength(16)]
        public string JantarOut { get; set; }

        [Required]
        [MaxLength(16)]
        public string TerceiroTurnoIn2 { get; set; }
        [Required]
        [MaxLength(16)]
        public string TerceiroTurnoOut3 { get; set; }

        [Required]
        [MaxLength(16)]
        public string Jantar3oTurnIn { get; set; }
        [Required]
        [MaxLength(16)]
        public string Jantar3oTurnOut { get; set; }

        /// <summary>
        /// As a string, its only check is the 16-character limit.
        /// </summary>
        [Required]
        [MaxLength(16)]
        public string DataHoraUltimaAtualizacao { get; set; }
    }
}
