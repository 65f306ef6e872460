/*
 * Generic envelope for SiconNet responses: T is the payload under "content", alongside message
 * strings and two flags. Note that HasError reads the plural key "hasErrors".
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet
{
    public class ScaIntegracaoSiconNetStatusOkResult<T>
    {
        [JsonProperty(PropertyName = "content")]
        public T Content { get; set; }
        [JsonProperty(PropertyName = "messages")]
        public string[] Messages { get; set; }
        [JsonProperty(PropertyName = "hasErrors")]
        public bool HasError { get; set; }
        [JsonProperty(PropertyName = "success")]
        public bool Success { get; set; }
    }
}
