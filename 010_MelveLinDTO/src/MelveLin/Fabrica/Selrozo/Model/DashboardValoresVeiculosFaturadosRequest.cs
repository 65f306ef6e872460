/*
 * Request for invoiced-vehicle values by Empresa, Revenda, Consultor and date range, and a chart
 * result returning labels, average invoiced, average discount and discount percentage as separate
 * lists.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.Fabrica.Selrozo.Model
{
    public class DashboardValoresVeiculosFaturadosRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Consultor { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }

    public class DashboardValoresPraticadosResult
    {
        /// <summary>
        /// All four lists start empty; nothing here keeps their lengths equal, so fillers must add
        /// to each together when they are read by index.
        /// </summary>
        public DashboardValoresPraticadosResult()
        {
            Descricao = new List<string>();
            MediaFaturada = new List<double>();
            MediaDesconto = new List<double>();
            PercentualDesconto = new List<double>();
        }

        public List<string> Descricao { get; set; }
        public List<double> MediaFaturada { get; set; }
        public List<double> MediaDesconto { get; set; }
        public List<double> PercentualDesconto { get; set; }
    }

}
