/*
 * Envelope that nests an InvoicesPostDtoRequest under a lowercase "data" key.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel
{
    public class Root
    {
        [JsonProperty("data")]
        public InvoicesPostDtoRequest Data { get; set; }
    }
}
