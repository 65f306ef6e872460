/*
 * Report filter with Empresa, Revenda, Usuario and EmpresaRevenda, narrowed by Consultor, Familia,
 * TipoFicha, Interesse and an optional DataIni/DataFim pair; the ints default to 0 when omitted.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class QualidadeDeEntregaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }

        public string EmpresaRevenda { get; set; }

        public int Consultor { get; set; }

        public int Familia { get; set; }

        public int TipoFicha { get; set; }

        public DateTime? DataIni { get; set; }

        public DateTime? DataFim { get; set; }

        public int Interesse { get; set; }
    }
}
