/*
 * Small result with a contact number, a schedule date, a situation and a recall flag.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterAgendamentoVeiculoModel
    {
        public int Contato { get; set; }

        public DateTime? DtaAgendamento { get; set; }

        public string Situacao { get; set; }

        public char? PossuiRecall { get; set; }
    }
}
