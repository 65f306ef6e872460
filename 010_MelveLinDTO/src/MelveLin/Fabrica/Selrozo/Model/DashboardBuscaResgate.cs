/*
 * The request filters by Empresa, Revenda, Interesse code and a date range; each result row is a
 * DetalhesDashboard plus an optional activity id.
 */
using System;

namespace MelveLin.Fabrica.Selrozo.Model
{
    public class DashboardBuscaResgateRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Interesse { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }

    public class DashboardBuscaResgateResult : DetalhesDashboard
    {
        public int? IdAtividade { get; set; }
    }
}
