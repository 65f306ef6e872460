/*
 * Header data for a weekly meeting: the dealership and seller names as strings, the calculation
 * date, the current month as text, and the same three day figures that ReturnDiasUteis carries.
 */
using System;

namespace MelveLin.DTO.Models.VEP
{
    public class ReuniaoSemanalModel
    {
        public string Concessionaria { get; set; }
     
        public string Vendedor { get; set; }
        
        public DateTime DataDeCalculo { get; set; }
     
        public string MesAtual { get; set; }
    
        public double DiasUteis { get; set; }
     
        public double DiasUteisPassados { get; set; }
     
        public double TempoUtilMes { get; set; }
    }
}
