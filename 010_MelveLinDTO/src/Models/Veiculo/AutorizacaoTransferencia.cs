/*
 * Two Newtonsoft.Json request shapes. AutorizacaoTransferencia carries chassi, destination cnpj,
 * operator and value for a transfer authorization, and PesquisaAutorizacaoTransferencia carries
 * Empresa, Revenda, chassi and invoice filters for searching such authorizations.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AutorizacaoTransferencia
    {
        [JsonProperty(PropertyName = "chassi")]
        public string? Chassi { get; set; }

        [JsonProperty(PropertyName = "cnpjDestino")]
        public string? CnpjDestino { get; set; }

        [JsonProperty(PropertyName = "cpfOperador")]
        public string? CpfOperador { get; set; }

        [JsonProperty(PropertyName = "valor")]
        public decimal? Valor { get; set; }

        /// <summary>
        /// This is a non-nullable bool, so it stays false when the key is absent from incoming
        /// JSON. The search model has the same flag.
        /// </summary>
        [JsonProperty(PropertyName = "paraCancelamentoDeTransferencia")]
        public bool ParaCancelamentoDeTransferencia { get; set; }
    }

    /// <summary>
    /// Empresa and Revenda are plain ints and default to 0 when omitted, while the remaining
    /// filters are nullable and stay null.
    /// </summary>
    public class PesquisaAutorizacaoTransferencia
    {
        [JsonProperty(PropertyName = "empresa")]
        public int Empresa { get; set; }

        [JsonProperty(PropertyName = "revenda")]
        public int Revenda { get; set; }

        [JsonProperty(PropertyName = "chassi")]
        public string? Chassi { get; set; }

        [JsonProperty(PropertyName = "serie")]
        public string? Serie { get; set; }

        [JsonProperty(PropertyName = "numeroNotaFiscal")]
        public long? NumeroNotaFiscal { get; set; }

        [JsonProperty(PropertyName = "paraCancelamentoDeTransferencia")]
        public bool ParaCancelamentoDeTransferencia { get; set; }
    }
}
