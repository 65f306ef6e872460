/*
 * Pairs the sent Event with its RetEvent; either stays null when its key is absent from the JSON.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiCanceledInvoiceModel
{
    public class ProcEventInvoice
    {
        [JsonProperty("event")]
        public Event Event { get; set; }

        [JsonProperty("retEvent")]
        public RetEvent RetEvent { get; set; }
    }
}
