/*
 * One follow-up action on a stock item within a contact: an order code, a status, the purchase
 * invoice number, series and date, and a note.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VEP
{
    public class ProvidenciaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        /// <summary>
        /// Pedido is limited to 7 characters and Observacao to 40 when validated.
        /// </summary>
        [MaxLength(7)]
        public string Pedido { get; set; }
        public int ItemEstoque { get; set; }
        public string StatusProvidencia { get; set; }
        /// <summary>
        /// The purchase invoice number and date are nullable, so an action can exist before any
        /// invoice is linked.
        /// </summary>
        public long? NotaFiscalCompra { get; set; }
        public string SerieNotaFiscalCompra { get; set; }
        public DateTime? DataNotaFiscalCompra { get; set; }
        [MaxLength(40)]
        public string Observacao { get; set; }
    }
}
