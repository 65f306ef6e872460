/*
 * Json.NET models for a charge response. Each JsonProperty maps a snake_case key onto a
 * Portuguese-named property, so the key strings, not the C# names, control binding. CobrancaModel
 * is the root. It nests a ClienteModel and an UltimaTransacaoModel, which in turn nests the card,
 * with its billing address, and the gateway code. Keys absent from the JSON leave strings and
 * nested objects null and ints at 0, so a 0 amount can mean either zero or missing.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses
{
    /// <summary>
    /// Card as seen inside a transaction: only the first six and last four digits are carried, both
    /// as strings so leading zeros survive.
    /// </summary>
    public class CartaoCreditoPedidoModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "first_six_digits")]
        public string SeisPrimeirosDigitos { get; set; }

        [JsonProperty(PropertyName = "last_four_digits")]
        public string QuatroUltimosDigitos { get; set; }

        [JsonProperty(PropertyName = "brand")]
        public string Marca { get; set; }

        [JsonProperty(PropertyName = "holder_name")]
        public string NomeTitular { get; set; }

        /// <summary>
        /// Expiry month and year are plain ints, so a JSON null here fails conversion instead of
        /// giving 0.
        /// </summary>
        [JsonProperty(PropertyName = "exp_month")]
        public int MesValido { get; set; }

        [JsonProperty(PropertyName = "exp_year")]
        public int AnoValido { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Situacao { get; set; }

        /// <summary>
        /// Only this model in the file types its timestamps as DateTime, so Json.NET parses them;
        /// CobrancaModel and UltimaTransacaoModel keep created_at and updated_at as raw strings.
        /// </summary>
        [JsonProperty(PropertyName = "created_at")]
        public DateTime Criado { get; set; }

        [JsonProperty(PropertyName = "updated_at")]
        public DateTime Atualizado { get; set; }

        [JsonProperty(PropertyName = "billing_address")]
        public EnderecoCobrancaModel EnderecoCobranca { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Tipo { get; set; }
    }

    /// <summary>
    /// Root object of the charge response; Cliente and UltimaTransacao are filled from nested JSON
    /// objects.
    /// </summary>
    public class CobrancaModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "code")]
        public string Codigo { get; set; }

        [JsonProperty(PropertyName = "gateway_id")]
        public string IdGateway { get; set; }

        /// <summary>
        /// Amount is an integer with no unit conversion applied here.
        /// </summary>
        [JsonProperty(PropertyName = "amount")]
        public int Valor { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Situacao { get; set; }

        [JsonProperty(PropertyName = "currency")]
        public string Moeda { get; set; }

        [JsonProperty(PropertyName = "payment_method")]
        public string MeioPagamento { get; set; }

        /// <summary>
        /// paid_at is kept as text; code that needs a date must parse it and handle null or empty.
        /// </summary>
        [JsonProperty(PropertyName = "paid_at")]
        public string Pago { get; set; }

        [JsonProperty(PropertyName = "created_at")]
        public string Criado { get; set; }

        [JsonProperty(PropertyName = "updated_at")]
        public string Atualizado { get; set; }

        [JsonProperty(PropertyName = "customer")]
        public ClienteModel Cliente { get; set; }

        [JsonProperty(PropertyName = "last_transaction")]
        public UltimaTransacaoModel UltimaTransacao { get; set; }
    }

    /// <summary>
    /// Detail of one transaction: acquirer identifiers, codes and messages stay strings, so values
    /// with leading zeros or letters are kept as sent.
    /// </summary>
    public class UltimaTransacaoModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "transaction_type")]
        public string TipoTransacao { get; set; }

        [JsonProperty(PropertyName = "gateway_id")]
        public string IdGateway { get; set; }

        [JsonProperty(PropertyName = "amount")]
        public int Valor { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Situacao { get; set; }

        [JsonProperty(PropertyName = "success")]
        public bool Sucesso { get; set; }

        /// <summary>
        /// Parcelas is a non-nullable int, so a missing installments key reads as 0, not 1.
        /// </summary>
        [JsonProperty(PropertyName = "installments")]
        public int Parcelas { get; set; }

        [JsonProperty(PropertyName = "statement_descriptor")]
        public string Extrato { get; set; }

        [JsonProperty(PropertyName = "acquirer_name")]
        public string NomeAdquirente { get; set; }

        [JsonProperty(PropertyName = "acquirer_affiliation_code")]
        public string CodigoAfiliadoAdquirente { get; set; }

        [JsonProperty(PropertyName = "acquirer_tid")]
        public string TIdAdquirente { get; set; }

        [JsonProperty(PropertyName = "acquirer_nsu")]
        public string NsuAdquirente { get; set; }

        [JsonProperty(PropertyName = "acquirer_auth_code")]
        public string CodigoAutenticacaoAdquirente { get; set; }

        [JsonProperty(PropertyName = "acquirer_message")]
        public string MensagemAdquirente { get; set; }

        [JsonProperty(PropertyName = "acquirer_return_code")]
        public string CodigoRetornoAdquirente { get; set; }

        [JsonProperty(PropertyName = "operation_type")]
        public string TipoOperacao { get; set; }

        /// <summary>
        /// Reuses CartaoCreditoPedidoModel, so the card here gets DateTime timestamps while its
        /// parent transaction keeps string ones.
        /// </summary>
        [JsonProperty(PropertyName = "card")]
        public CartaoCreditoPedidoModel Cartao { get; set; }

        [JsonProperty(PropertyName = "created_at")]
        public string Criado { get; set; }

        [JsonProperty(PropertyName = "updated_at")]
        public string Atualizado { get; set; }

        /// <summary>
        /// Only the code field of gateway_response is mapped; other keys in that object are ignored
        /// by default deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "gateway_response")]
        public RespostaPortaAcessoModel RespostaPortaAcesso { get; set; }
    }

    /// <summary>
    /// Billing address with a single street line; all fields are strings, so the zip code keeps its
    /// formatting and leading zeros.
    /// </summary>
    public class EnderecoCobrancaModel
    {
        [JsonProperty(PropertyName = "zip_code")]
        public string Cep { get; set; }

        [JsonProperty(PropertyName = "city")]
        public string Cidade { get; set; }

        [JsonProperty(PropertyName = "state")]
        public string Estado { get; set; }

        [JsonProperty(PropertyName = "country")]
        public string Pais { get; set; }

        [JsonProperty(PropertyName = "line_1")]
        public string Linha1 { get; set; }
    }

    public class RespostaPortaAcessoModel
    {
        [JsonProperty(PropertyName = "code")]
        public string Codigo { get; set; }
    }
}
