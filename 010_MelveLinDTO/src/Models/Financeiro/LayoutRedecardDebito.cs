/*
 * Holds one debit sale line as flat properties, with Filiacao, NroResumo and the card number as
 * text and the amounts as decimal.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class LayoutRedecardDebito
    {
        public string Tipo { get; set; }
        public string Filiacao { get; set; }
        public string NroResumo { get; set; }
        public DateTime DataDebito { get; set; }
        public decimal ValorBruto { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorLiquido { get; set; }
        public string NumeroCartao { get; set; }
        public string TipoTransacao { get; set; }
        public int NumeroCV { get; set; }
        public DateTime DataCredito { get; set; }
        public string StatusTransacao { get; set; }
        /// <summary>
        /// HoraTransacao is an int, so leading zeros of a time are lost.
        /// </summary>
        public int HoraTransacao { get; set; }
        public string NumeroTerminal { get; set; }
        /// <summary>
        /// TipoCaptura is an int here but a string in LayoutRedecardCredito, so copying it across
        /// needs a conversion.
        /// </summary>
        public int TipoCaptura { get; set; }
        public int Reservado { get; set; }
        /// <summary>
        /// ValorCompra and ValorSaque are independent fields, and nothing here ties them to
        /// ValorBruto.
        /// </summary>
        public decimal ValorCompra { get; set; }
        public decimal ValorSaque { get; set; }
        public string Bandeira { get; set; }
        public string CodigoAutorizacao { get; set; }
    }
}
