using MelveLin.DTO.Models.Financeiro.Connect;
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Financeiro.Connect
{
    /// <summary>
    /// Order lookup result. It matches FecharPedidoConnectResult except that it adds "charges" and
    /// names the code property Code. Missing dates still land on DateTime.MinValue because the
    /// fields are not nullable.
    /// </summary>
    public class ObterPedidoConnectResult
    {
        /// <summary>
        /// Id do pedido.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Código/Descrição atribuido pelo cliente.
        /// </summary>
        [JsonProperty(PropertyName = "code")]
        public string Code { get; set; }

        /// <summary>
        /// Valor total do pedido.
        /// </summary>
        [JsonProperty(PropertyName = "amount")]
        public decimal Valor { get; set; }

        /// <summary>
        /// Moeda do pedido.
        /// </summary>
        [JsonProperty(PropertyName = "currency")]
        public string Moeda { get; set; }

        /// <summary>
        /// Pedido aberto/fechado.
        /// </summary>
        [JsonProperty(PropertyName = "closed")]
        public bool Fechado { get; set; }

        /// <summary>
        /// Itens de venda no pedido.
        /// </summary>
        [JsonProperty(PropertyName = "items")]
        public ItensPedidoConnectModel[] Itens { get; set; }

        /// <summary>
        /// Identificação do cliente.
        /// </summary>
        [JsonProperty(PropertyName = "customer")]
        public DadosClienteConnectModel Cliente { get; set; }

        /// <summary>
        /// Status do pagamento.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        /// <summary>
        /// Data de criação do pedido.
        /// </summary>
        [JsonProperty(PropertyName = "created_at")]
        public DateTime CriadoEm { get; set; }

        /// <summary>
        /// Data de atualização do pedido.
        /// </summary>
        [JsonProperty(PropertyName = "updated_at")]
        public DateTime AtualizadoEm { get; set; }

        /// <summary>
        /// Data de fechamento do pedido.
        /// </summary>
        [JsonProperty(PropertyName = "closed_at")]
        public DateTime FechadoEm { get; set; }

        /// <summary>
        /// Cobranças do pedido.
        /// </summary>
        [JsonProperty(PropertyName = "charges")]
        public CobrancasConnectModel[] Cobrancas { get; set; }
    }
}
