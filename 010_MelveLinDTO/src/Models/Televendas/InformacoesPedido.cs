/*
 * Holds payment figures for an order. The query shape carries total value and cost; the result
 * carries the quote number, value, profit, service type, a payment-provider flag and the payment
 * condition list.
 */
using MelveLin.DTO.Models.Pecas;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Televendas
{
    public class InformacoesPagamentoQuery
    {
        public decimal ValorTotal { get; set; }
        public decimal CustoTotal { get; set; }

        /// <summary>
        /// Computed on each read and never stored. A value of 150.00 and a cost of 90.00 give
        /// 60.00; a cost above the value gives a negative profit.
        /// </summary>
        public decimal LucroTotal => ValorTotal - CustoTotal;
    }

    public class InformacoesPagamentoResult
    {
        public long NroOrcamento { get; set; }
        public decimal ValorTotal { get; set; }
        public decimal LucroTotal { get; set; }
        public char TipoServicoOS { get; set; }
        public bool UtilizaPayHub { get; set; }
        public List<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel> ListaPagamentos { get; set; }
    }
}
