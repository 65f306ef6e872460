/*
 * Report filter for Empresa, Revenda and Usuario that also carries EmpresaRevenda as a string
 * beside those numeric fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class AniversariantesRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }

        public string EmpresaRevenda { get; set; }
        public int Familia { get; set; }

        public int Consultor { get; set; }

        /// <summary>
        /// Only the day is nullable; an omitted MesAniversario binds as 0.
        /// </summary>
        public int? DiaAniversario { get; set; }

        public int MesAniversario { get; set; }

        public DateTime? DataIni { get; set; }

        public DateTime? DataFim { get; set; }
    }
}
