/*
 * Event detail nested in both InfEvent and InfRetEvent; every field is a plain string except
 * XCorrect.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiCanceledInvoiceModel
{
    public class DetEvent
    {
        [JsonProperty("descEvent")]
        public string DescEvent { get; set; }

        [JsonProperty("nProt")]
        public string NProt { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        /// <summary>
        /// Typed as object so any JSON shape is accepted; Newtonsoft yields JObject or JArray for
        /// structured values.
        /// </summary>
        [JsonProperty("xCorrect")]
        public object XCorrect { get; set; }

        [JsonProperty("xJust")]
        public string XJust { get; set; }
    }
}
