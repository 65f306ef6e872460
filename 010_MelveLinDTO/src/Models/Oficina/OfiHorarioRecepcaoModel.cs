/*
 * Holds a validated record whose every property maps to a named column. It holds HoraInicio,
 * HoraFim and TempoAtendimento as required DateTime values plus three optional interval start/end
 * pairs. No attribute relates one time to another.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiHorarioRecepcaoModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("HORARIO_RECEPCAO")]
        public int HorarioRecepcao { get; set; }

        [Required]
        [StringLength(40, MinimumLength = 0)]
        [Column("DES_HORARIO")]
        public string DesHorario { get; set; }

        /// <summary>
        /// Required can't fail on a non-nullable DateTime, so an unset value stays
        /// DateTime.MinValue and still passes.
        /// </summary>
        [Required]
        [Column("HORA_INICIO")]
        public DateTime HoraInicio { get; set; }

        [Required]
        [Column("HORA_FIM")]
        public DateTime HoraFim { get; set; }

        [Required]
        [Column("TEMPO_ATENDIMENTO")]
        public DateTime TempoAtendimento { get; set; }

        /// <summary>
        /// Each of the six interval properties may be null on its own, and nothing requires a start
        /// to come with its end.
        /// </summary>
        [Column("INTERVALO1_INI")]
        public DateTime? Intervalo1Ini { get; set; }

        [Column("INTERVALO1_FIM")]
        public DateTime? Intervalo1Fim { get; set; }

        [Column("INTERVALO2_INI")]
        public DateTime? Intervalo2Ini { get; set; }

        [Column("INTERVALO2_FIM")]
        public DateTime? Intervalo2Fim { get; set; }

        [Column("INTERVALO3_INI")]
        public DateTime? Intervalo3Ini { get; set; }

        [Column("INTERVALO3_FIM")]
        public DateTime? Intervalo3Fim { get; set; }
    }
}
