/*
 * Response wrapper whose "infEvent" key carries InfRetEvent rather than InfEvent, plus a version
 * string.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiCanceledInvoiceModel
{
    public class RetEvent
    {
        [JsonProperty("infEvent")]
        public InfRetEvent InfEvent { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
