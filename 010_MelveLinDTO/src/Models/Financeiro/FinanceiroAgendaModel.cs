/*
 * Plain result shapes for an agenda view: totals paired with per-date series, calendar entries or
 * named detail series. With no JSON attributes, keys serialize with these exact lower-camel names,
 * and dates travel as strings.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro
{
    public class AgendaModelResponse
    {
        public double? valorTotalRealizado { get; set; }
        public double? valorTotalPrevisto { get; set; }
        public IList<SeriesCalendarioResponse> series { get; set; }
    }

    public class SeriesCalendarioResponse
    {
        public double? valorLiquido { get; set; }
        public double? valorBruto { get; set; }
        public string data { get; set; }
    }

    public class AgendaModel
    {
        /// <summary>
        /// These totals are nullable, unlike those in AgendaDetalheModel, so an unset total here
        /// serializes as null rather than 0.
        /// </summary>
        public double? valorTotalRealizado { get; set; }
        public double? valorTotalPrevisto { get; set; }
        public IList<CamposCalendario> calendario { get; set; }
    }

    public class CamposCalendario
    {
        public string title { get; set; }
        public string date { get; set; }
    }

    public class AgendaDetalheModel
    {
        public double valorTotalRealizado { get; set; }
        public double valorTotalPrevisto { get; set; }
        public IList<SeriesDetalhe> series { get; set; }
    }

    public class SeriesDetalhe
    {
        public string nome { get; set; }
        public double valorRealizado { get; set; }
        public double valorPrevisto { get; set; }
        public double valorTotal { get; set; }
    }
}
