/*
 * Holds one schedule row keyed by empresa, revenda and horarioOficina, with each property mapped
 * by the Column attribute to its database column. A day is described by two required start/final
 * pairs (turno 1 and 2) and two optional start/final pairs (intervalo 1 and 2).
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.CDT
{
    public class OfiHorariosMecanicoModels
    {
        [Required]
        [Column("EMPRESA")]
        public int empresa
        {
            get;
            set;
        }

        [Required]
        [Column("REVENDA")]
        public int revenda
        {
            get;
            set;
        }

        [Required]
        [Column("HORARIO_OFICINA")]
        public int horarioOficina
        {
            get;
            set;
        }

        /// <summary>
        /// Each turno pair is a non-nullable DateTime, so an unset value holds DateTime.MinValue
        /// rather than null.
        /// </summary>
        [Required]
        [Column("INICIO_TURNO1")]
        public DateTime inicioTurno1
        {
            get;
            set;
        }

        [Required]
        [Column("FINAL_TURNO1")]
        public DateTime finalTurno1
        {
            get;
            set;
        }

        [Required]
        [Column("INICIO_TURNO2")]
        public DateTime inicioTurno2
        {
            get;
            set;
        }

        [Required]
        [Column("FINAL_TURNO2")]
        public DateTime finalTurno2
        {
            get;
            set;
        }

        [Column("DES_HORARIO")]
        public string? descricaoHorario
        {
            get;
            set;
        }

        /// <summary>
        /// The intervalo pairs are DateTime? and carry no Required attribute, so a row without them
        /// leaves them null.
        /// </summary>
        [Column("INICIO_INTERVALO1")]
        public DateTime? inicioIntervalo1
        {
            get;
            set;
        }

        [Column("FINAL_INTERVALO1")]
        public DateTime? finalIntervalo1
        {
            get;
            set;
        }

        [Column("INICIO_INTERVALO2")]
        public DateTime? inicioIntervalo2
        {
            get;
            set;
        }

        [Column("FINAL_INTERVALO2")]
        public DateTime? finalIntervalo2
        {
            get;
            set;
        }
    }
}
