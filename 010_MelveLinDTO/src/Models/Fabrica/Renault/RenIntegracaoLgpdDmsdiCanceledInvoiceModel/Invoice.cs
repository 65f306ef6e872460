/*
 * Wraps ProcEventInvoice under "procEventInvoice"; CanceledInvoiceRequest reaches the event pair
 * through this level.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiCanceledInvoiceModel
{
    public class Invoice
    {
        [JsonProperty("procEventInvoice")]
        public ProcEventInvoice ProcEventInvoice { get; set; }
    }
}
