/*
 * Holds the sent event data as InfEvent under "infEvent", the same key RetEvent uses for
 * InfRetEvent.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiCanceledInvoiceModel
{
    public class Event
    {
        [JsonProperty("infEvent")]
        public InfEvent InfEvent { get; set; }
    }
}
