/*
 * Counterpart of AutoShopOrcamentoRelatorio. Its payments, parts and services are interface
 * sequences, each starting as an empty list of this report's own line types.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrdemServicoRelatorio : IAutoShopRelatorio
    {
        public IEnumerable<IFormaPagamento> FormaPagamentos { get; set; } = new List<AutoShopOrdemServicoPagamentoModel>();

        public IEnumerable<IPeca> Pecas { get; set; } = new List<AutoShopOrdemServicoPecaModel>();

        public IEnumerable<IServico> Servicos { get; set; } = new List<AutoShopOrdemServicoServicoModel>();
    }
}
