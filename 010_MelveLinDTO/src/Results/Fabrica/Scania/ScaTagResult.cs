/*
 * ScaTagResult carries a location with an error slot. ScaTagsResult reads a tag id and value from
 * JSON keys and also has Erro.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaTagResult
    {
        public string Location { get; set; }
        public ScaErroResult Erro { get; set; }
    }

    public class ScaTagsResult
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        public ScaErroResult Erro { get; set; }
    }
}
