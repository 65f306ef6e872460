/*
 * Single-field result wrapper holding one scheduling date.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterDtaAgendamento
    {
        public DateTime DtaAgendamento { get; set; }

    }
}
