/*
 * Holds a generic settlement record with credit and issue dates as DateTime and amounts as
 * decimal; the NSU, installment and status values stay as text.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class LayoutOutrosModel
    {
        public string Operadora { get; set; }
        public string Identificacao { get; set; }
        public string Documento { get; set; }
        public string Nsu { get; set; }
        public string Parcela { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset date reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DataCredito { get; set; }
        public DateTime DataEmissao { get; set; }
        public decimal ValCredito { get; set; }
        public decimal ValDesconto { get; set; }
        public string Status { get; set; }
        public string Transacao { get; set; }
        public string Estabelecimento { get; set; }
        public string ResumoVenda { get; set; }
        public string StatusResumoVenda { get; set; }
        public decimal ValCreditoResumoVenda { get; set; }
    }
}
