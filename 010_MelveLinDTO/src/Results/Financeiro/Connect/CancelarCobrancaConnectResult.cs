/*
 * Holds the response to a charge cancellation, read from JSON by Newtonsoft, with each snake_case
 * key mapped to a Portuguese-named property through JsonProperty. The customer, last-transaction
 * and metadata objects reuse model types from the Connect models namespace.
 */
using MelveLin.DTO.Models.Financeiro.Connect;
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Financeiro.Connect;

public class CancelarCobrancaConnectResult
{
    [JsonProperty(PropertyName = "id")]
    public string Id { get; set; }
    [JsonProperty(PropertyName = "code")]
    public string Codigo { get; set; }
    /// <summary>
    /// Amounts are kept as the JSON gives them, with no unit conversion in this class.
    /// </summary>
    [JsonProperty(PropertyName = "amount")]
    public decimal Valor { get; set; }
    [JsonProperty(PropertyName = "paid_amount")]
    public decimal ValorPago { get; set; }
    [JsonProperty(PropertyName = "canceled_amount")]
    public decimal ValorCancelado { get; set; }
    [JsonProperty(PropertyName = "status")]
    public string Status { get; set; }
    [JsonProperty(PropertyName = "currency")]
    public string Moeda { get; set; }
    [JsonProperty(PropertyName = "payment_method")]
    public string MetodoPagamento { get; set; }
    /// <summary>
    /// PagoEm and CanceladoEm are non-nullable, so when their keys are missing they keep
    /// DateTime.MinValue rather than null.
    /// </summary>
    [JsonProperty(PropertyName = "paid_at")]
    public DateTime PagoEm { get; set; }
    [JsonProperty(PropertyName = "canceled_at")]
    public DateTime CanceladoEm { get; set; }
    [JsonProperty(PropertyName = "created_at")]
    public DateTime CriadoEm { get; set; }
    [JsonProperty(PropertyName = "updated_at")]
    public DateTime AtualizadoEm { get; set; }
    [JsonProperty(PropertyName = "customer")]
    public DadosClienteConnectModel Cliente { get; set; }
    [JsonProperty(PropertyName = "last_transaction")]
    public DadosUltimaTransacaoConnectModel UltimaTransacao { get; set; }
    [JsonProperty(PropertyName = "metadata")]
    public MetadataConnectModel Metadata { get; set; }
}
