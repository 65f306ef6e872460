/*
 * Carries a decimal total with a list of payment condition/value pairs and a RemoverPagamento
 * flag. Pagamentos is null until assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class BeltaroPromoPagamentoModel
    {
        public decimal ValorTotal { get; set; }
        public List<BeltaroPromoCodicaoPagamento> Pagamentos { get; set; }
        public bool RemoverPagamento { get; set; }
    }

    public class BeltaroPromoCodicaoPagamento
    {
        public int Condicao { get; set; }
        public decimal ValorPagamento { get; set; }
    }
}
