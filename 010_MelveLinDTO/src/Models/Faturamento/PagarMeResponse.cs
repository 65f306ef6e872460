using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Mensagem do proxy WebSocket do Pagar.me: o envelope do evento e, em Data, a cobrança.
    /// </summary>
    public class PagarMeResponse
    {
        public PagarMePayload Payload { get; set; }
    }

    public class PagarMePayload
    {
        public string EventType { get; set; }
        public string AccountId { get; set; }
        public string MessageId { get; set; }
        public ResponseData Data { get; set; }
    }

    /// <summary>
    /// A cobrança (charge) do Pagar.me; valores em centavos.
    /// </summary>
    public class ResponseData
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("paid_amount")]
        public int PaidAmount { get; set; }

        [JsonProperty("paid_at")]
        public string PaidAt { get; set; }

        [JsonProperty("payment_method")]
        public string PaymentMethod { get; set; }

        [JsonProperty("order")]
        public ResponseDataOrder Order { get; set; }

        [JsonProperty("metadata")]
        public ResponseDataMetadata Metadata { get; set; }
    }

    public class ResponseDataOrder
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// Dados do cartão no POS (bandeira, parcelas, crédito/débito, autorização).
    /// </summary>
    public class ResponseDataMetadata
    {
        [JsonProperty("scheme_name")]
        public string SchemeName { get; set; }

        [JsonProperty("installment_quantity")]
        public int? InstallmentQuantity { get; set; }

        [JsonProperty("account_funding_source")]
        public string AccountFundingSource { get; set; }

        [JsonProperty("authorization_code")]
        public string AuthorizationCode { get; set; }
    }
}
