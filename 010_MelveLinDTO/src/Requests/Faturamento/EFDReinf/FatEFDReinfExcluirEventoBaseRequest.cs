/*
 * Carries a single ID, bound to the JSON key "ID".
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf
{
    public class FatEFDReinfExcluirEventoBaseRequest
    {
        [JsonProperty("ID")]
        public string ID { get; set; }
    }
}
