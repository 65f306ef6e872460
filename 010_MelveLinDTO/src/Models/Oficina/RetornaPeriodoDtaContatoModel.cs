/*
 * Pairs an optional Periodo date with an int Qtde that defaults to 0.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaPeriodoDtaContatoModel
    {
        public DateTime? Periodo { get; set; }
        public int Qtde { get; set; }
    }
}
