using System;

namespace MelveLin.DTO.Models.Atendimentos
{
    /// <summary>
    /// Scheduling state of a service record. Situacao holds color codes 0 for yellow, 1 for green
    /// and 2 for blue.
    /// </summary>
    public class SituacaoAtendimento
    {
        /// <summary>
        /// Data do agendamento do atendimento
        /// </summary>
        public DateTime? DtaAgendamento { get; set; }

        /// <summary>
        /// Número seqüencial do atendimento efetuado
        /// </summary>
        public int? Contato { get; set; }

        /// <summary>
        /// Nome do usuário que efetuou o atendimento
        /// </summary>
        public string Nome { get; set; }
        /// <summary>
        /// Indica a situação do atendimento 0-Amarelo 1-Verde 2-Azul 
        /// </summary>
        public int Situacao { get; set; }
    }
}
