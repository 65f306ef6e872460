/*
 * One payment line behind IFormaPagamento: an Ordem position, a Condicao text and a double Valor.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopOrcamentoPagamentoModel : IFormaPagamento
    {
        public int Ordem { get; set; }

        public string? Condicao { get; set; }

        public double Valor { get; set; }
    }
}
