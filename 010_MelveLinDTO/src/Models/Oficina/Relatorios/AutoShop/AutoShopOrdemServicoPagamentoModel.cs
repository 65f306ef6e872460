/*
 * Same shape as AutoShopOrcamentoPagamentoModel: Ordem, Condicao and Valor behind IFormaPagamento.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrdemServicoPagamentoModel : IFormaPagamento
    {
        public int Ordem { get; set; }

        public string? Condicao { get; set; }

        public double Valor { get; set; }
    }
}
