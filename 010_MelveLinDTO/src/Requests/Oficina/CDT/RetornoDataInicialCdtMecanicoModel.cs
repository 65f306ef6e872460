/*
 * Start time in TimeSpan and centesimal form, a TipoHora char, and HoraMaquina as a nullable char.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class RetornoDataInicialCdtMecanicoModel
    {
        public TimeSpan HoraInicial { get; set; }

        public double HoraInicialCentesimal { get; set; }

        public char TipoHora { get; set; }

        public char? HoraMaquina { get; set; }
    }
}
