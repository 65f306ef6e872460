/*
 * Response shape with three string message fields and two int codes.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel
{
    public class InvoicePostDtoResponse
    {
        [JsonProperty("Message")]
        public string Message { get; set; }

        [JsonProperty("MessageDescription")]
        public string MessageDescription { get; set; }

        /// <summary>
        /// Int fields default to 0 when the key is absent and throw on a JSON null; MessageId2 is a
        /// string and accepts either.
        /// </summary>
        [JsonProperty("MessageId")]
        public int MessageId { get; set; }

        [JsonProperty("MessageId2")]
        public string MessageId2 { get; set; }

        [JsonProperty("ReturnCode")]
        public int ReturnCode { get; set; }
    }
}
