/*
 * Reschedule request keyed by Empresa, Revenda and Contato, with the seller and a time range.
 * NaoCompareceuRequest extends it for the no-show case. NaoCompareceuUpdateAux wraps that request
 * with a situation and a cancellation reason. OfiAtendimentoAuxiliarNaoCompareceu carries
 * online-agenda identifiers under digit-limited keys.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiAtendimentoReagendamentoModel
    {
        [Required, Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required, Column("REVENDA")]
        public int Revenda { get; set; }

        [Required, Column("CONTATO")]
        public int Contato { get; set; }

        /// <summary>
        /// Range bounds the id to 0 through 99999, so 123456 fails with the five-digit message.
        /// </summary>
        [Required, Range(0, 99999, ErrorMessage = "Identificador do usuário deve ter um máximo de 5 digitos.")]
        public int UsuarioLogado { get; set; }

        [Required, Column("VENDEDOR")]
        public int Vendedor { get; set; }

        [Column("VENDEDOR_AGENDADO")]
        public int VendedorAgendado { get; set; }

        [Required, Column("DTA_AGENDAMENTO")]
        public DateTime DtaAgendamento { get; set; }

        /// <summary>
        /// Because the type is DateTime?, Required fails here only when the value is null.
        /// </summary>
        [Required, Column("DTA_TERMINO")]
        public DateTime? DtaTermino { get; set; }
    }

    public class NaoCompareceuRequest : OfiAtendimentoReagendamentoModel
    {
        public int? NroOs { get; set; }

        public int Cliente { get; set; }

        public string Status { get; set; }

        public string Chassi { get; set; }
    }

    public class NaoCompareceuUpdateAux
    {
        public NaoCompareceuRequest RequestNaoCompareceu { get; set; }

        public char? SituacaoAgendamento { get; set; }

        public int MotivoCancelamentoAgenda { get; set; }
    }

    public class OfiAtendimentoAuxiliarNaoCompareceu
    {
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// The upper bound fits long but not int, so the Range overload taking doubles is chosen.
        /// 9999999999 passes and 10000000000 fails.
        /// </summary>
        [Required, Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }

        [MaxLength(50)]
        public string CodigoAgendaOnline { get; set; }

        public DateTime? DtaAgendamento { get; set; }

        [MaxLength(50)]
        public string AgendaOnlineLeadId { get; set; }
    }
}
