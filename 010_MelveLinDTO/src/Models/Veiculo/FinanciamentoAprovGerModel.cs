/*
 * Financing terms for a managerially approved proposal: down payment, financed amount,
 * instalments, factor and the financing company, plus a nested ValorVendaModel. Financeira must be
 * between 1 and 99999999, so the default 0 fails validation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class FinanciamentoAprovGerModel
    {
        public decimal ValEntrada { get; set; }
        public decimal ValFinanciado { get; set; }
        public decimal ValParcelas { get; set; }
        public decimal Fator { get; set; }

        /// <summary>
        /// Only a single S or N passes; null is accepted.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S-> Sim   N-> Não")]
        public char? Alienacao { get; set; }

        [Range(1, 99999999, ErrorMessage = "O valor deve estar entre 1 e 99999999.")]
        public int Financeira { get; set; }

        public decimal? ValorVenda { get; set; }
        public int? Prazo { get; set; }
        public ValorVendaModel FinanciamentoDados { get; set; }
    }
}
