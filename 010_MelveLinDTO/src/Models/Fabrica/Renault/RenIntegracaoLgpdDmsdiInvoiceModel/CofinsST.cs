/*
 * Tax group referenced by Tax under "cofinsST"; every value is a string, so numbers keep their
 * exact text and nothing is parsed on read.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel
{
    public class CofinsST
    {
        [JsonProperty("sumIndcofinsST")]
        public string SumIndcofinsST { get; set; }

        [JsonProperty("pCofins")]
        public string PCofins { get; set; }

        [JsonProperty("qBCProd")]
        public string QBCProd { get; set; }

        [JsonProperty("vRateProd")]
        public string VRateProd { get; set; }

        [JsonProperty("vBc")]
        public string VBc { get; set; }

        [JsonProperty("vCofins")]
        public string VCofins { get; set; }
    }
}
