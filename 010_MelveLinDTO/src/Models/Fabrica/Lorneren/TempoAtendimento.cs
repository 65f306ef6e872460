/*
 * Holds a service time value stored as a DateTime.
 */
using MelveLin.Utils;
using System;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class TempoAtendimento
    {
        public DateTime TempoAtendimentoValor { get; set; }
    }
}
