/*
 * Holds a mechanic's two shifts and two breaks as nullable start and end times, so any of the
 * eight can be missing.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class HorarioMecanicoCdt
    {
        public DateTime? InicioTurno1 { get; set; }
        public DateTime? FinalTurno1 { get; set; }
        public DateTime? InicioTurno2 { get; set; }
        public DateTime? FinalTurno2 { get; set; }
        public DateTime? InicioIntervalo1 { get; set; }
        public DateTime? FinalIntervalo1 { get; set; }
        public DateTime? InicioIntervalo2 { get; set; }
        public DateTime? FinalIntervalo2 { get; set; }
    }
}
