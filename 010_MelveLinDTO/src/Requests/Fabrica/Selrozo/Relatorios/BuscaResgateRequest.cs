/*
 * Base filter for BuscaResgateDetalhesRequest, BuscaResgateExcelRequest and
 * BuscaResgateDetalhesExcelRequest, so a field added here appears in all three.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class BuscaResgateRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }

        public string EmpresaRevenda { get; set; }

        public int Familia { get; set; }

        public int TipoDetalhamento { get; set; }

        public int Ocorrencia { get; set; }

        /// <summary>
        /// DataIni and DataFim are nullable, while the other filters are ints that default to 0
        /// when omitted.
        /// </summary>
        public DateTime? DataIni { get; set; }

        public DateTime? DataFim { get; set; }

        public int Interesse { get; set; }
    }
}
