/*
 * Holds one sale line as flat properties, with the card number, NSU status and reference as text
 * and the amounts as decimal.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class LayoutRedecardCredito12
    {
        public int TipoRegistro { get; set; }
        public int NroPv { get; set; }
        public int NroRv { get; set; }
        public DateTime DataNsu { get; set; }
        /// <summary>
        /// Zeros, Filler and Filler1 are strings, so their raw text is kept as it was read.
        /// </summary>
        public string Zeros { get; set; }
        public decimal ValorCv { get; set; }
        public decimal ValorGorjeta { get; set; }
        public string NroCartao { get; set; }
        public string StatusNsu { get; set; }
        public int NroParcelas { get; set; }
        public long NroNsu { get; set; }
        public string NroReferencia { get; set; }
        public decimal ValorDesconto { get; set; }
        public string Filler { get; set; }
        public decimal ValorLiquido { get; set; }
        /// <summary>
        /// ValorLiquidoParc1 and ValorLiquidoParcDemais are separate from ValorLiquido, and nothing
        /// here keeps them consistent with NroParcelas.
        /// </summary>
        public decimal ValorLiquidoParc1 { get; set; }
        public decimal ValorLiquidoParcDemais { get; set; }
        public string Filler1 { get; set; }
    }
}
