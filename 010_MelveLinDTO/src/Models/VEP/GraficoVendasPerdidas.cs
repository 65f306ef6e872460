/*
 * Lost sales as twelve-month and current-month pie charts, each with its slice identifiers.
 */
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class GraficoVendasPerdidas
    {
        public EstruturaGrafico VendasPerdidasDozeMeses { get; set; }
        public EstruturaGrafico VendasPerdidasMesAtual { get; set; }
        public List<string> ListaIdPizzaDozeMeses { get; set; }
        public List<string> ListaIdPizzaMesAtual { get; set; }
        
        /// <summary>
        /// Lost and invoiced amounts as plain lists of doubles alongside the charts.
        /// </summary>
        public List<double> ListaValorPerda { get; set; }
        public List<double> ListaValorFaturado { get; set; }
    }
}
