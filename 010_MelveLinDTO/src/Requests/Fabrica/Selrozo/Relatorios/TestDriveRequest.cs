/*
 * Base of TestDriveDetalhesRequest and TestDriveExcelRequest; it has the same fields as
 * BuscaResgateRequest but no shared base, so a change to one does not reach the other.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class TestDriveRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }

        public string EmpresaRevenda { get; set; }

        public int Familia { get; set; }

        public int TipoDetalhamento { get; set; }

        public int Ocorrencia { get; set; }

        public DateTime? DataIni { get; set; }

        public DateTime? DataFim { get; set; }

        public int Interesse { get; set; }
    }
}
