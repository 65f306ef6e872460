/*
 * One lost-sales pie chart together with its slice identifiers.
 */
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class GraficoVendasPerdidasDetalhes
    {
        public EstruturaGrafico VendasPerdidas { get; set; }
        public List<string> ListaIdPizza { get; set; }
    }
}
