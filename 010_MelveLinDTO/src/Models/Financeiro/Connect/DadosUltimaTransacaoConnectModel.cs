/*
 * Describes a transaction as returned by the Connect API: type, amount, status and installments,
 * the acquirer's identifiers and messages, card data, timestamps and the gateway's own response.
 * Newtonsoft fills each property from the JSON key named in its JsonProperty attribute, while the
 * DataAnnotations attributes take effect only when the model is validated. CartaoModel wraps a
 * nested Card type holding the card fields, and Gateway_Response carries the gateway code with a
 * loosely typed error list.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    using Newtonsoft.Json;
    using System.ComponentModel.DataAnnotations;
    public class DadosUltimaTransacaoConnectModel
    {
        [JsonProperty(PropertyName = "Id")]
        public string? Id { get; set; }
        [JsonProperty(PropertyName = "transaction_type")]
        public string? TipoTransacao { get; set; }
        /// <summary>
        /// Valor and Parcelas become 0 when their keys are missing, so a zero cannot be told apart
        /// from an absent field.
        /// </summary>
        [JsonProperty(PropertyName = "amount")]
        public decimal Valor { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string? Status { get; set; }
        [JsonProperty(PropertyName = "sucess")]
        public bool Sucesso { get; set; }
        [JsonProperty(PropertyName = "installments")]
        public int Parcelas { get; set; }
        [JsonProperty(PropertyName = "statement_descriptor")]
        public string? TextoFaturaCartao { get;set; }
        /// <summary>
        /// TidAdquirente, Nsuadquirente and AuthCodigoAdquirente are the acquirer's references for
        /// the transaction, kept as strings as received.
        /// </summary>
        [JsonProperty(PropertyName = "acquirer_tid")]
        public string? TidAdquirente { get; set; }
        [JsonProperty(PropertyName = "acquirer_nsu")]
        public string? Nsuadquirente { get;set; }
        [JsonProperty(PropertyName = "acquirer_auth_code")]
        public string? AuthCodigoAdquirente { get;set; }
        [JsonProperty(PropertyName = "acquirer_message")]
        public string? MensagemAdquirente { get; set; }
        [JsonProperty(PropertyName = "acquirer_return_code")]
        public string? CodigoRetornoAdquirente { get; set; }
        [JsonProperty(PropertyName = "operation_type")]
        public string? TipoOperacao { get; set; }
        /// <summary>
        /// Cartao is a CartaoModel, whose card fields live in its nested Card class.
        /// </summary>
        [JsonProperty(PropertyName = "card")]
        public CartaoModel? Cartao { get; set;}
        [JsonProperty(PropertyName = "created_at")]
        public DateTime CriadoEm { get; set; }
        [JsonProperty(PropertyName = "updated_at")]
        public DateTime AtualizadoEm { get; set; }
        /// <summary>
        /// GatewayResponse holds the code and error objects reported by the gateway.
        /// </summary>
        [JsonProperty(PropertyName = "gateway_response")]
        public Gateway_Response? GatewayResponse { get; set; }
        [JsonProperty(PropertyName = "gateway_id")]
        public string? GatewayId { get; set; }
        [JsonProperty(PropertyName = "acquirer_name")]
        public string? NomeAdquirente {  get; set; }
        [JsonProperty(PropertyName = "acquirer_affiliation_code")]
        public string? CodigoAfiliacaoAdquirente { get;set; }
    }

    public class CartaoModel
    {
        /// <summary>
        /// Card maps both read data, such as the first six and last four digits, and input data,
        /// such as number, expiry and CVV.
        /// </summary>
        public class Card
        {
            [JsonProperty(PropertyName = "id")]
            public string? Id { get; set; }
            [JsonProperty(PropertyName = "first_six_digits")]
            public string? PrimeirosSeisDigitos { get; set;}
            [JsonProperty(PropertyName = "last_four_digits")]
            public string? UltimosQuatroDigitos { get; set; }
            [JsonProperty(PropertyName = "holder_name")]
            public string? NomeSeguradora { get; set; }
            [JsonProperty(PropertyName = "status")]
            public string? Status { get; set; }
            [JsonProperty(PropertyName = "type")]
            public string? Tipo { get; set; }
            /// <summary>
            /// Required here applies only on validation; on the int expiry fields it passes even at
            /// 0, because an int is never null.
            /// </summary>
            [Required]
            [JsonProperty(PropertyName = "number")]
            public string? Numero { get; set;}
            [JsonProperty(PropertyName = "holder_name")]
            public string? NomePortador { get; set; }
            [JsonProperty(PropertyName = "holder_document")]
            public string? CpfCnpj { get; set;}
            [Required]
            [JsonProperty(PropertyName = "exp_month")]
            public int MesExpiracao { get; set; }
            [Required]
            [JsonProperty(PropertyName = "exp_year")]
            public int AnoExpiracao { get; set; }
            [JsonProperty(PropertyName = "cvv")]
            public string? Cvv { get; set; }
            [JsonProperty(PropertyName = "brand")]
            public string? Bandeira { get; set;}
            [JsonProperty(PropertyName = "label")]
            public string? Label { get; set; }
            [JsonProperty(PropertyName = "billing_adress_id")]
            [MaxLength(36, ErrorMessage ="Deve conter no máximo 36 dígitos.")]
            public string? CodigoCobranca { get; set;}
            [JsonProperty(PropertyName = "billing_adress")]
            public EnderecoModel? EnderecoCobranca { get;set;}
        }
    }

    public class Gateway_Response
    {
        [JsonProperty(PropertyName = "code")]
        public string? Codigo { get; set; }
        /// <summary>
        /// Erros is object[], so error entries of any JSON shape deserialize without a fixed type.
        /// </summary>
        [JsonProperty(PropertyName = "errors")]
        public object[]? Erros { get; set; }
    }
}
