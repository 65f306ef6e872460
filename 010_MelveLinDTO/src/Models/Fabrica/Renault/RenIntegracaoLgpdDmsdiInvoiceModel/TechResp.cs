/*
 * Contact block of four strings keyed cnpj, email, phone and xContact; missing keys leave null.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel
{
    public class TechResp
    {
        [JsonProperty("cnpj")]
        public string Cnpj { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("xContact")]
        public string XContact { get; set; }
    }
}
