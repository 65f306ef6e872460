/*
 * Maps the code and company keys of Connect JSON metadata to Codigo and Compania.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    using Newtonsoft.Json;

    public class MetadataConnectModel
    {
        [JsonProperty(PropertyName = "code")]
        public string? Codigo { get; set; }
        [JsonProperty(PropertyName = "company")]
        public string? Compania { get; set; }
    }
}
