/*
 * Maps a maintenance module reply: category, code, version and program code come from camelCase
 * keys. Erro has no JsonProperty and binds by its own name.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaSolicitacaoMaintenanceResult
    {
        [JsonProperty(PropertyName = "moduleCategory")]
        public string ModuleCategory { get; set; }

        [JsonProperty(PropertyName = "moduleCode")]
        public string ModuleCode { get; set; }

        [JsonProperty(PropertyName = "moduleVersion")]
        public string ModuleVersion { get; set; }

        [JsonProperty(PropertyName = "programCode")]
        public string ProgramCode { get; set; }

        public ScaErroResult Erro { get; set; }
    }
}
