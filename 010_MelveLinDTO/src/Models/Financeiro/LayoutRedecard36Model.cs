/*
 * Holds one record as flat properties, with dates as DateTime, amounts as decimal and codes as int
 * or long; it has no logic.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class LayoutRedecard36Model
    {
        public DateTime DataVencimento { get; set; }
        public int Banco { get; set; }
        /// <summary>
        /// NroDocumento and Conta are long here but int in LayoutRedecard34Model, so copying them
        /// across needs an explicit cast that can overflow for values above 2,147,483,647.
        /// </summary>
        public long NroDocumento { get; set; }
        public DateTime DataRv { get; set; }
        public int NroRv { get; set; }
        public int PvOriginal { get; set; }
        public int NroPv { get; set; }
        public DateTime DataLancamento { get; set; }
        public string Bandeira { get; set; }
        public decimal ValorTaxaDesconto { get; set; }
        public int TipoRegistro { get; set; }
        public decimal ValorLancamento { get; set; }
        public decimal ValorBruto { get; set; }
        public decimal ValorCredito { get; set; }
        public long Conta { get; set; }
        public int Agencia { get; set; }
        public string Credito { get; set; }
        public string Parcela { get; set; }
    }
}
