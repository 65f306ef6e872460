/*
 * Report filter with two independent optional date ranges, DtaAgeIni/DtaAgeFim and
 * DtaNfIni/DtaNfFim, plus Consultor and a ContatoRealizado string that nothing here constrains.
 */
using System;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class ContatosBoasVindasRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }

        public string EmpresaRevenda { get; set; }

        public DateTime? DtaAgeIni { get; set; }

        public DateTime? DtaAgeFim { get; set; }

        public DateTime? DtaNfIni { get; set; }

        public DateTime? DtaNfFim { get; set; }

        public int Consultor { get; set; }

        public string ContatoRealizado { get; set; }
    }
}
