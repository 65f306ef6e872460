/*
 * Chart shapes for the dashboard: a date range, a traffic-origin code with description, and two
 * column-chart results made of lists, one with flow and sales totals, the simpler one with a
 * single total series.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.Fabrica.Selrozo.Model
{
    public class DataCorrenteDashboard
    {
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }
    public class ColunaOrigemTrafego
    {
        public int OrigemTrafego { get; set; }
        public string DesOrigemTrafego { get; set; }
    }
    public class ColunaGraficoDashBoard
    {
        /// <summary>
        /// Lists start empty so the chart fills by appending; read by position, TotalFluxo and
        /// TotalVenda need entries added in step with Tipo and Descricao.
        /// </summary>
        public ColunaGraficoDashBoard()
        {
            Tipo = new List<string>();
            TotalFluxo = new List<int>();
            TotalVenda = new List<int>();
            Descricao = new List<string>();
        }

        public List<string> Tipo { get; set; }
        public List<int> TotalFluxo { get; set; }
        public List<int> TotalVenda { get; set; }
        public List<string> Descricao { get; set; }
    }
    public class ColunaGraficoDashBoardSimples
    {
        /// <summary>
        /// Same pattern, with one long-valued Total series instead of flow and sales.
        /// </summary>
        public ColunaGraficoDashBoardSimples()
        {
            Tipo = new List<string>();
            Descricao = new List<string>();
            Total = new List<long>();
        }

        public List<string> Tipo { get; set; }
        public List<string> Descricao { get; set; }
        public List<long> Total { get; set; }
    }
}
