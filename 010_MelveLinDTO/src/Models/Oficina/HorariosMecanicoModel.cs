/*
 * Describes a mechanic's day as two work shifts and two break intervals, each a start and end
 * DateTime that can never be null.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class HorariosMecanicoModel
    {
        public DateTime InicioIntervalo1 { get; set; }
        public DateTime FinalIntervalo1 { get; set; }
        public DateTime InicioIntervalo2 { get; set; }
        public DateTime FinalIntervalo2 { get; set; }
        public DateTime InicioTurno1 { get; set; }
        public DateTime FinalTurno1 { get; set; }
        public DateTime InicioTurno2 { get; set; }
        public DateTime FinalTurno2 { get; set; }
    }
}
