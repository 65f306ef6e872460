/*
 * Tax group under "ii" in Tax; four string amounts that deserialize as given and stay null when
 * their keys are missing.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel
{
    public class Ii
    {
        [JsonProperty("vBc")]
        public string VBc { get; set; }

        [JsonProperty("vCuSTExp")]
        public string VCuSTExp { get; set; }

        [JsonProperty("vIi")]
        public string VIi { get; set; }

        [JsonProperty("vIof")]
        public string VIof { get; set; }
    }
}
