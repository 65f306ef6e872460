/*
 * End time in TimeSpan and centesimal forms, each nullable, plus HoraReal and optional
 * ManterAberto and TipoHora characters.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class FechaServicoAndamentoCdtMecanico
    {
        public TimeSpan? HoraFinal { get; set; }

        public double? HoraFinalCentesimal { get; set; }

        public double HoraReal { get; set; }

        public char? ManterAberto { get; set; }

        public char? TipoHora { get; set; }
    }
}
