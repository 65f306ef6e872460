/*
 * Holds one anticipation record, where each amount is paired with a separate sign string.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class RegCieloAntecipacaoModel
    {
        public int Reg { get; set; }
        /// <summary>
        /// Estab and NumOa are decimal, so long numeric codes fit without int overflow.
        /// </summary>
        public decimal Estab { get; set; }
        public decimal NumOa { get; set; }
        public DateTime DtaVecto { get; set; }
        public int NumRo { get; set; }
        public int Parcela { get; set; }
        public int TotParc { get; set; }
        /// <summary>
        /// Each Sin string is stored apart from its decimal amount, and nothing here combines them,
        /// so a consumer must apply the sign itself.
        /// </summary>
        public string SinValBruto { get; set; }
        public decimal ValBruto { get; set; }
        public string SinValLiquido { get; set; }
        public decimal ValLiquido { get; set; }
        public string SinValBrutoAnt { get; set; }
        public decimal ValBrutoAnt { get; set; }
        public string SinValLiquidoAnt { get; set; }
        public decimal ValLiquidoAnt { get; set; }
        public int Bandeira { get; set; }
        public decimal NroUnicoRo { get; set; }
        public string IndRo { get; set; }
        public string UsoCielo { get; set; }
    }
}
