/*
 * Top-ten revenue charts: a monthly bar chart with its bar identifiers and dates, plus pie charts
 * for revenue and for profit.
 */
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using System;
using System.Collections.Generic;


namespace MelveLin.DTO.Models.VEP
{
    public class GraficoFaturamentoTop10
    {
        public EstruturaGrafico GraficoBarraMeses { get; set; }
        public EstruturaGrafico GraficoPizzaFaturamento { get; set; }
        public EstruturaGrafico GraficoPizzaLucro { get; set; }
        public List<string> ListaIdBarra { get; set; }
        public List<DateTime> ListaDataBarra { get; set; }
    }
}
