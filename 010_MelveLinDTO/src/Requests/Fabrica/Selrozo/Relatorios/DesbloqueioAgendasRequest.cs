/*
 * Report filter with Empresa, Revenda, Usuario, the EmpresaRevenda string, an optional
 * DataIni/DataFim pair and the Consultor and Motivo numbers; DesbloqueioAgendasExcelRequest
 * inherits all of it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class DesbloqueioAgendasRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }

        public string EmpresaRevenda { get; set; }

        public DateTime? DataIni { get; set; }

        public DateTime? DataFim { get; set; }

        public int Consultor { get; set; }

        public int Motivo { get; set; }
    }
}
