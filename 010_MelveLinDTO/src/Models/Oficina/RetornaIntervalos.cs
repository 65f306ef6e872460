using System;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Start times of a mechanic's shifts and breaks, moved onto the day of a CDT.
    /// </summary>
    public class RetornaInicioIntervalos
    {
        public DateTime? InicioTurno1 { get; set; }
        public DateTime? InicioTurno2 { get; set; }
        public DateTime? InicioIntervalo1 { get; set; }
        public DateTime? InicioIntervalo2 { get; set; }
    }

    /// <summary>
    /// End times of a mechanic's shifts and breaks, moved onto the day of a CDT.
    /// </summary>
    public class RetornaFinaisIntervalos
    {
        public DateTime? FinalTurno1 { get; set; }
        public DateTime? FinalTurno2 { get; set; }
        public DateTime? FinalIntervalo1 { get; set; }
        public DateTime? FinalIntervalo2 { get; set; }
    }
}
