/*
 * Holds HoraInicio, HoraFim and TempoAtendimento as non-nullable DateTime values plus three
 * optional interval start/end pairs; unset pairs stay null.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ObterHoraVendedor
    {
        public DateTime HoraInicio { get; set; }
        public DateTime HoraFim { get; set; }
        public DateTime TempoAtendimento { get; set; }
        public DateTime? Intervalo1Ini { get; set; }
        public DateTime? Intervalo1Fim { get; set; }
        public DateTime? Intervalo2Ini { get; set; }
        public DateTime? Intervalo2Fim { get; set; }
        public DateTime? Intervalo3Ini { get; set; }
        public DateTime? Intervalo3Fim { get; set; }
    }
}
