/*
 * Deletion request for a consultant scheduling, keyed by Empresa, Revenda and Contato. It carries
 * a reason code, an optional free-text note and the acting Usuario.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class ExcluirAgendamentoConsultorModel
    {
        [Required, Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required, Column("REVENDA")]
        public int Revenda { get; set; }

        [Required, Column("CONTATO")]
        public int Contato { get; set; }

        [Required, Column("MOTIVO_EXCLUSAO_AGENDAMENTO")]
        public int MotivoExclusaoAgendamento { get; set; }

        /// <summary>
        /// Optional, and unlike the key and reason fields it has no Required or Column attribute.
        /// </summary>
        public string ObservacaoExclusao { get; set; }

        [Required]
        public int Usuario { get; set; }
    }
}
