/*
 * Holds the JSON response to creating an order, mapped by Newtonsoft from snake_case keys onto
 * Portuguese-named properties. Items, customer and payment settings arrive as nested Connect
 * models.
 */
using MelveLin.DTO.Models.Financeiro.Connect;
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Financeiro.Connect;

public class CriarPedidoMaquininhaConnectResult
{
    [JsonProperty(PropertyName = "id")]
    public string Id { get; set; }
    [JsonProperty(PropertyName = "code")]
    public string Codigo { get; set; }
    [JsonProperty(PropertyName = "amount")]
    public decimal Valor { get; set; }
    [JsonProperty(PropertyName = "currency")]
    public string Moeda { get; set; }
    [JsonProperty(PropertyName = "closed")]
    public bool Fechado { get; set; }
    /// <summary>
    /// Items arrive as an array, and if the items key is absent the property stays null.
    /// </summary>
    [JsonProperty(PropertyName = "items")]
    public ItensPedidoConnectModel[] Itens { get; set; }
    [JsonProperty(PropertyName = "customer")]
    public DadosClienteConnectModel Cliente { get; set; }
    [JsonProperty(PropertyName = "status")]
    public string Status { get; set; }
    [JsonProperty(PropertyName = "created_at")]
    public DateTime CriadoEm { get; set; }
    [JsonProperty(PropertyName = "updated_at")]
    public DateTime AtualizadoEm { get; set; }
    /// <summary>
    /// The poi_payment_settings object is stored in ConfiguracoesPedidoPago.
    /// </summary>
    [JsonProperty(PropertyName = "poi_payment_settings")]
    public DadosPagamentoConnectModel ConfiguracoesPedidoPago { get; set; }
}
