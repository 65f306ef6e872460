/*
 * Holds the ChaveProduto, ChaveServico and ChaveRemessa invoice keys. Each is optional and mapped
 * to a camelCase JSON key.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesNotaFiscal
    {
        [JsonProperty(PropertyName = "chaveProduto")]
        public string? ChaveProduto { get; set; }

        [JsonProperty(PropertyName = "chaveServico")]
        public string? ChaveServico { get; set; }

        [JsonProperty(PropertyName = "chaveRemessa")]
        public string? ChaveRemessa { get; set; }
    }
}
