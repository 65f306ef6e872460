/*
 * Business-day figures for a calculation date, held as doubles so fractions are possible, plus a
 * count and a text of non-business days.
 */
using System;

namespace MelveLin.DTO.Models.VEP
{
    public class ReturnDiasUteis
    {
        public double DiasUteis {  get; set; }
        public double DiasUteisPassados { get; set; }
        public double TempoUtilMes { get; set; }
        public int DiasNaoUteis { get; set; }
        public string DiasNaoUteisText { get; set; }
        public DateTime DataCalculo { get; set; }
    }
}
