/*
 * Maps one request from a JSON reply. The actual start and end times are nullable, so absent
 * values stay null, and the general BTI code splits into main group and sub group. Erro has no
 * JsonProperty and binds by its own name. Both this class name and the JSON key "generalBTICode"
 * use upper-case BTI, unlike the nested GeneralBtiCode inside ScaServicoResult.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class GeneralBTICode
    {
        [JsonProperty(PropertyName = "mainGroup")]
        public string MainGroup { get; set; }

        [JsonProperty(PropertyName = "subGroup")]
        public string SubGroup { get; set; }
    }

    public class ScaSolicitacoesResult
    {
        [JsonProperty(PropertyName = "actualEndTime")]
        public DateTime? ActualEndTime { get; set; }

        [JsonProperty(PropertyName = "actualStartTime")]
        public DateTime? ActualStartTime { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "generalBTICode")]
        public GeneralBTICode GeneralBTICode { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "reference")]
        public string Reference { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        public ScaErroResult Erro { get; set; }
    }
}
