/*
 * Filter for dashboard data: Empresa and Revenda set the scope, the other integer fields narrow it
 * by code, and DataInicial to DataFinal bound the period.
 */
using System;

namespace MelveLin.Fabrica.Selrozo.Model
{
    public class DadosDashboardRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Familia { get; set; }
        public int Consultor { get; set; }
        public int TipoOcorrencia { get; set; }
        public int Interesse { get; set; }
        public int TipoFicha { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }
}
