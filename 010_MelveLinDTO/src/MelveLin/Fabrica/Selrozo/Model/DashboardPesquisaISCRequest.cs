/*
 * Request, chart result and detail row for the ISC survey dashboard; the chart holds label lists
 * and an optional status, and each detail row extends DetalhesDashboard with contact date and
 * score.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.Fabrica.Selrozo.Model
{
    public class DashboardPesquisaISCRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Consultor { get; set; }
    }
    public class DashboardPesquisaISCResult
    {
        /// <summary>
        /// Both lists start empty, so a result without data reads as empty lists, not nulls.
        /// </summary>
        public DashboardPesquisaISCResult()
        {
            Tipo = new List<string>();
            Descricao = new List<string>();
        }

        public List<string> Tipo { get; set; }
        public List<string> Descricao { get; set; }
        public bool? Status { get; set; }
    }

    public class DetalhesPesquisaISCResult : DetalhesDashboard
    {
        public DateTime DtaContatoRealizado { get; set; }
        public string NotaPesquisa { get; set; }

    }
}
