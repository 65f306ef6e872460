/*
 * Maps a planning reply. Both planned times are nullable, so a missing or null key leaves null
 * instead of DateTime.MinValue. Erro binds by its property name.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class Planning
    {
        [JsonProperty(PropertyName = "plannedEndTime")]
        public DateTime? PlannedEndTime { get; set; }

        [JsonProperty(PropertyName = "plannedStartTime")]
        public DateTime? PlannedStartTime { get; set; }
    }

    public class ScaSolicitacaoPlanejamentoResult
    {
        [JsonProperty(PropertyName = "planning")]
        public Planning Planning { get; set; }

        public ScaErroResult Erro { get; set; }
    }
}
