/*
 * Two average-ticket charts, each carried with the dates of its points and its element
 * identifiers: bars for the counter, lines by sales force.
 */
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class GraficoTicketMedioVendas
    {
        public EstruturaGrafico TicketMedio { get; set; }
        public List<DateTime> ListaDataTicketMedio { get; set; }
        public List<string> ListaIdBarras { get; set; }
    }

    /// <summary>
    /// Same shape as GraficoTicketMedioVendas, with line identifiers in place of bar identifiers.
    /// </summary>
    public class GraficoTicketMedioPorForcaVendas
    {
        public EstruturaGrafico TicketMedioForcaVendas { get; set; }
        public List<DateTime> ListaDataTicketMedio { get; set; }
        public List<string> ListaIdLinhas { get; set; }
    }
}
