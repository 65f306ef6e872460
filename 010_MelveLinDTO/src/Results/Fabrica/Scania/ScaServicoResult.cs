/*
 * Maps a service from a JSON response, with a nested operation code that holds a BTI code split
 * into main group and sub group. Erro carries no JsonProperty, so it binds only to a key named
 * like the property itself. The nested GeneralBtiCode is a separate type from the namespace-level
 * GeneralBTICode used by ScaSolicitacoesResult.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaServicoResult
    {
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "duration")]
        public int Duration { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "operationCode")]
        public ScaServicoOperationCode OperationCode { get; set; }

        public ScaErroResult Erro { get; set; }

        public class GeneralBtiCode
        {
            [JsonProperty(PropertyName = "mainGroup")]
            public string MainGroup { get; set; }

            [JsonProperty(PropertyName = "subGroup")]
            public string SubGroup { get; set; }
        }

        public class ScaServicoOperationCode
        {
            [JsonProperty(PropertyName = "code")]
            public string Code { get; set; }

            [JsonProperty(PropertyName = "generalBtiCode")]
            public GeneralBtiCode GeneralBtiCode { get; set; }
        }
    }
}
