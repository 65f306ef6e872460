/*
 * Request body for a stock transfer: chassi, operator cpf, invoice serie and number, transfer date
 * and invoice key.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacaoTransferencia
    {
        [JsonProperty(PropertyName = "chassi")]
        public string? Chassi { get; set; }

        [JsonProperty(PropertyName = "cpfOperador")]
        public string? CpfOperador { get; set; }

        [JsonProperty(PropertyName = "serie")]
        public string? Serie { get; set; }

        [JsonProperty(PropertyName = "nota")]
        public int? Nota { get; set; }

        /// <summary>
        /// The wire name is dataTransferenciaEstoque while the C# name is DataTransferencia, so
        /// renaming the property leaves the JSON key unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "dataTransferenciaEstoque")]
        public string? DataTransferencia { get; set; }

        [JsonProperty(PropertyName = "chaveNotaFiscal")]
        public string? ChaveNotaFiscal { get; set; }
    }
}
