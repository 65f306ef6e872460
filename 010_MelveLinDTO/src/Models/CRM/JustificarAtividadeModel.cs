using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Inherits the activity key columns, so a justification row is addressed by the same identity
    /// as the activity it explains.
    /// </summary>
    public class JustificarAtividadeModel : CacAtividadePkModel
    {
        /// <summary>
        /// Maps to DATA_JUSTIFICATIVA; nullable, so an activity not yet justified can carry no
        /// date.
        /// </summary>
        [Column("DATA_JUSTIFICATIVA")]
        /**
         * <summary>
         * Propriedade do tipo datetime que informa o valor de DataJustificativa.
         * </summary>
         * <remarks>
         * DataType(date)
         * </remarks>
         */
        public DateTime? DataJustificativa { get; set; }


        [Column("MOTIVO_BLOQUEIO")]
        /**
         * <summary>
         * Propriedade do tipo int que informa o valor de MotivoBloqueio.
         * </summary>
         * <remarks>
         * DataType(int)
         * len(6)
         * </remarks>
         */
        public int? MotivoBloqueio { get; set; }

        [Column("JUSTIFICATIVA_BLOQUEIO")]
        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de JustificativaBloqueio.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(100)
         * </remarks>
         */
        public string JustificativaBloqueio { get; set; }

        /// <summary>
        /// A one-character flag mapped to AGENDA_DESBLOQUEADA; nothing here checks the length, so
        /// the database enforces it.
        /// </summary>
        [Column("AGENDA_DESBLOQUEADA")]
        /**
         * <summary>
         * Propriedade do tipo string que informa o valor de AgendaDesbloqueada.
         * </summary>
         * <remarks>
         * DataType(varchar)
         * len(1)
         * </remarks>
         */
        public string AgendaDesbloqueada { get; set; }
    }
}
