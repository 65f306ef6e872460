/*
 * Holds a customer's credit situation and balance figures: the credit limit, the first, last and
 * largest invoice, the last purchase, and the dates that go with them.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class DetalhesSituacaoSaldoCliente
    {
        public int Cliente { get; set; }
        public char SituacaoCredito { get; set; }
        public string DesSituacao { get; set; }
        public decimal? LimiteCredito { get; set; }
        public decimal? ValPrimeiraFatura { get; set; }
        public decimal? ValUltimaFatura { get; set; }
        public DateTime? DtaCadastro { get; set; }
        public DateTime? DataLimiteCredito { get; set; }
        /// <summary>
        /// SaldoCliente and ValMaiorFatura are double while the other amounts are decimal, so any
        /// arithmetic that mixes them needs an explicit conversion.
        /// </summary>
        public double? SaldoCliente { get; set; }
        public double? ValMaiorFatura { get; set; }
        public DateTime? DataMaiorFatura { get; set; }
        public DateTime? DtaUltimoMovimento { get; set; }
        public decimal? ValUltimaCompra { get; set; }
    }
}
