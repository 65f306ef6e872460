/*
 * Monthly plan query: Empresa and Revenda plus the first and last day of the month.
 */
using System;

namespace MelveLin.Fabrica.Selrozo.Model
{
    public class DashboardPlanoMensalRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public DateTime PrimeiroDiaMes { get; set; }
        public DateTime UltimoDiaMes { get; set; }
    }
}
