/*
 * Chart response for target versus actual sales, with a performance chart, the dates behind the
 * target and actual series, and integer bar identifiers; the lists start null until assigned.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;

namespace MelveLin.DTO.Models.VEP
{
    public class GraficoConsultaVendasObjetivosVsRealizadas
    {
        public EstruturaGrafico VendasObjetivoVsRealizadas { get; set; }
        public EstruturaGrafico Performances { get; set; }
        public List<DateTime> ListaDataVendasObjetivo { get; set; }
        public List<DateTime> ListaDataVendasRealizadas { get; set; }
        public List<int> ListaIdBarras { get; set; }
    }

    /// <summary>
    /// Carries only the two charts, leaving out the date and identifier lists.
    /// </summary>
    public class GraficoConsultaVendasObjetivosVsRealizadasSemDetalhes
    {
        public EstruturaGrafico VendasObjetivoVsRealizadas { get; set; }
        public EstruturaGrafico Performances { get; set; }
    }
}
