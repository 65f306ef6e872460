/*
 * Parts-stock line chart with the dates of its points and the identifiers of its lines.
 */
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using System;
using System.Collections.Generic;


namespace MelveLin.DTO.Models.VEP
{
    public class GraficoEstoquePecas
    {
        public EstruturaGrafico EstoquePecas { get; set; }

        public List<DateTime> ListaDataEstoquePecas { get; set; }
        
        public List<string> ListaIdLinhas { get; set; }
    }
}
