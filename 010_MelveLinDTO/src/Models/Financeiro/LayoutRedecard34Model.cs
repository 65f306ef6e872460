/*
 * Holds one record as flat properties, with numeric codes as int, dates as DateTime and amounts as
 * decimal; it has no logic.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class LayoutRedecard34Model
    {
        /// <summary>
        /// The non-nullable int and DateTime properties read 0 and DateTime.MinValue when never
        /// set, which cannot be told apart from a real zero.
        /// </summary>
        public int TipoRegistro { get; set; }
        public int NroPv { get; set; }
        public int NroDocumento { get; set; }
        public DateTime DataLancamento { get; set; }
        public decimal ValorLancamento { get; set; }
        public string Credito { get; set; }
        public int Banco { get; set; }
        public int Agencia { get; set; }
        public int Conta { get; set; }
        public DateTime DataMovimento { get; set; }
        public int NroRv { get; set; }
        public DateTime DataRv { get; set; }
        public string Bandeira { get; set; }
        public int TipoTran { get; set; }
        public decimal ValorBruto { get; set; }
        public decimal ValorTaxaDesconto { get; set; }
        /// <summary>
        /// Parcela and Status are strings, so their formats are not checked here.
        /// </summary>
        public string Parcela { get; set; }
        public string Status { get; set; }
        public int PvOriginal { get; set; }
    }
}
