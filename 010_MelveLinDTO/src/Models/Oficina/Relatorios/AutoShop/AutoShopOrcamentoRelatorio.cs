/*
 * Exposes payments, parts and services through interface types, each starting as an empty list of
 * the matching model. Any sequence of the interface type can still be assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrcamentoRelatorio :  IAutoShopRelatorio
    {
        public IEnumerable<IFormaPagamento> FormaPagamentos { get; set; } = new List<AutoShopOrcamentoPagamentoModel>();

        public IEnumerable<IPeca> Pecas { get; set; } = new List<AutoShopOrcamentoPecaModel>();

        public IEnumerable<IServico> Servicos { get; set; } = new List<AutoShopOrcamentoServicoModel>();
    }
}
