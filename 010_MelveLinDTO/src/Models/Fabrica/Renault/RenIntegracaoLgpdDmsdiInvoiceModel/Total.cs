/*
 * IcmsTot is typed while RetTax and IssqnTot are object, so they accept any JSON and come back as
 * JObject, JArray or a primitive value.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel
{
    public class Total
    {
        [JsonProperty("icmsTot")]
        public IcmsTot IcmsTot { get; set; }

        [JsonProperty("retTax")]
        public object RetTax { get; set; }

        [JsonProperty("issqnTot")]
        public object IssqnTot { get; set; }
    }
}
