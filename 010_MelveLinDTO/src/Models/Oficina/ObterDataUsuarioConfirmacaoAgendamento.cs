/*
 * Confirmation date and user, both nullable so that absent values map to null.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterDataUsuarioConfirmacaoAgendamento
    {
        public DateTime? DtaConfirmacaoAgendamento { get; set; }

        public int? UsuConfirmacaoAgendamento { get; set; }
    }
}
