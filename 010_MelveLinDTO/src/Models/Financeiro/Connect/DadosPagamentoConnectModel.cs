/*
 * Point-of-sale payment settings attached to an order: target device serial numbers, display name,
 * visibility, receipt printing and a nested payment setup.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    using Newtonsoft.Json;
    using System.ComponentModel.DataAnnotations;
    public class DadosPagamentoConnectModel
    {
        [JsonProperty(PropertyName = "devices_serial_number")]
        public string[]? NumeroSerialDispositivos { get; set; }
        [JsonProperty(PropertyName = "display_name")]
        [MaxLength(17, ErrorMessage = "Nome do pedido deve conter no máximo 17 caracteres.")]
        public string? NomePedido { get; set;}
        [JsonProperty(PropertyName = "visible")]
        public string? Visivel { get; set; } = "true";
        [JsonProperty(PropertyName = "print_order_receipt")]
        public bool ImprimeNFPedido { get; set;}
        [JsonProperty(PropertyName = "payment_setup")]
        public ConfiguracoesPagamentoConnect? ConfiguracoesPagamento { get; set; }
    }

    public class ConfiguracoesPagamentoConnect
    {
        [JsonProperty(PropertyName = "type")]
        public string? Tipo { get; set; }
        [JsonProperty(PropertyName = "installments")]
        public int Parcelas { get; set; }
        [JsonProperty(PropertyName = "installment_type")]
        public string? TipoParcelamento { get; set; }
    }
}
