/*
 * Tax group under "ipi" in Tax; four string fields, with keys such as "ipint" and "ipiTax" written
 * exactly as given.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel
{
    public class Ipi
    {
        [JsonProperty("cEnq")]
        public string CEnq { get; set; }

        [JsonProperty("ipint")]
        public string Ipint { get; set; }

        [JsonProperty("ipiTax")]
        public string IpiTax { get; set; }

        [JsonProperty("qLabel")]
        public string QLabel { get; set; }
    }
}
