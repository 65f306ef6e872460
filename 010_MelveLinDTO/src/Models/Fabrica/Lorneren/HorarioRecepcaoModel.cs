/*
 * Holds reception hours as DateTime values: start, end, a service duration and one break interval.
 * The duration is therefore also stored as a DateTime.
 */
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class HorarioRecepcaoModel
    {
        public DateTime HoraInicio { get; set; }

        public DateTime HoraFim { get; set; }

        public DateTime TempoAtendimento { get; set; }

        public DateTime Intervalo1Ini { get; set; }

        public DateTime Intervalo1Fim { get; set; }
    }
}
