using System;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// One workshop schedule (OFI_HORARIO_MECANICO): two shifts and two optional breaks. Only the
    /// time of day of each value counts.
    /// </summary>
    public class ObterOfiHorarioMecanico
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int HorarioOficina { get; set; }
        public DateTime InicioTurno1 { get; set; }
        public DateTime FinalTurno1 { get; set; }
        public DateTime InicioTurno2 { get; set; }
        public DateTime FinalTurno2 { get; set; }
        public DateTime? InicioIntervalo1 { get; set; }
        public DateTime? FinalIntervalo1 { get; set; }
        public DateTime? InicioIntervalo2 { get; set; }
        public DateTime? FinalIntervalo2 { get; set; }
    }
}
