/*
 * Report filter keyed by Empresa, Revenda and Usuario and narrowed by Vendedor, Interesse and an
 * optional DataIni/DataFim pair; FollowUpExcelRequest inherits every field.
 */
using System;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class FollowUpRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }

        public string EmpresaRevenda { get; set; }

        public int Vendedor { get; set; }

        public DateTime? DataIni { get; set; }

        public DateTime? DataFim { get; set; }

        public int Interesse { get; set; }
    }
}
