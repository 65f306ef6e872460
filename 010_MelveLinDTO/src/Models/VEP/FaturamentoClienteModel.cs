/*
 * One invoiced item line for a client: quantity, invoice number and series, transaction type, item
 * code and description, name, and money values for sale, unit price, taxes, discount, freight and
 * costs.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP
{
    public class FaturamentoClienteModel
    {
        public double Quantidade { get; set; }
        public long NumeroNotaFiscal { get; set; }
        /// <summary>
        /// MaxLength limits apply only when validation runs; assigning a longer string is neither
        /// truncated nor rejected.
        /// </summary>
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }
        [MaxLength(3)]
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Deveria, discount, freight and cost values are nullable, while taxes, sale and unit
        /// value always hold a number, zero if unset.
        /// </summary>
        public decimal? ValDeveria { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal? ValFretePf { get; set; }
        public decimal? ValFrete { get; set; }
        public decimal? ValCustoReposicao { get; set; }
        public decimal? ValCustoMedio { get; set; }
        public decimal ValImpostos { get; set; }
        public decimal ValVenda { get; set; }
        public decimal ValUnitario { get; set; }
        public DateTime DataEntradaSaida { get; set; }
        public int Cliente { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }

        [MaxLength(50)] 
        public string Nome { get; set; }
    }
}
