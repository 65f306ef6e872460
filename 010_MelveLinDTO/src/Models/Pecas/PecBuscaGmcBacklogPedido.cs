/*
 * Flat row for a backlog entry of an order item. Company, resale, order and stock item identify
 * it, the nullable dates stay null when absent, and the reserved, proposal and missing counts are
 * plain ints that default to 0.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecBuscaGmcBacklogPedido
    {
        #region Atributos
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime? DtaGeracao { get; set; }
        public DateTime? DtaMovimento { get; set; }
        public string Pedido { get; set; }
        public int ItemEstoque { get; set; }
        public string Origem { get; set; }
        public decimal PrecoUnitario { get; set; }
        public DateTime? DtaProcessamento { get; set; }
        public int Usuario { get; set; }
        public int Reservado { get; set; }
        public int Proposta { get; set; }
        public int FaltaPorCredito { get; set; }
        public int FaltaPorIndisponibilidade { get; set; }
        #endregion
    }
}
