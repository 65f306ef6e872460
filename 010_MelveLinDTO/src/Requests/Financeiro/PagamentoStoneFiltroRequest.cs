/*
 * Defines the filter for Stone payments. Empresa is always present as an int, while every other
 * criterion is nullable, an array or a string that may be null. No validation attributes apply.
 */
using System;

namespace MelveLin.DTO.Requests.Financeiro {
    public class PagamentoStoneFiltroRequest {
        public int Empresa { get; set; }

        /// <summary>
        /// Takes several revenda codes at once; the array can be null or empty.
        /// </summary>
        public int[] Revenda { get; set; }

        public int? Banco { get; set; }

        public DateTime? DataEmissaoIni { get; set; }

        public DateTime? DataEmissaoFim { get; set; }

        public DateTime? DataVencimentoIni { get; set; }

        public DateTime? DataVencimentoFim { get; set; }

        public decimal? Valor { get; set; }

        public int? Titulo { get; set; }

        public int? Cliente { get; set; }

        public string StatusPagamentoStone { get; set; }

        public string Status { get; set; }
    }
}
