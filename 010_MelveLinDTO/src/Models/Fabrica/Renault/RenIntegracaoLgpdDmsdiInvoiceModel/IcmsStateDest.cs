/*
 * Tax group under "icmsStateDest" in Tax. All nine values are strings, so numeric text such as
 * "12.00" round-trips unchanged instead of being reformatted as a decimal.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel
{
    public class IcmsStateDest
    {
        [JsonProperty("pFcpStateDest")]
        public string PFcpStateDest { get; set; }

        [JsonProperty("pIcmsInter")]
        public string PIcmsInter { get; set; }

        [JsonProperty("pIcmsInterPart")]
        public string PIcmsInterPart { get; set; }

        [JsonProperty("pIcmsUfDest")]
        public string PIcmsUfDest { get; set; }

        [JsonProperty("vBcFcpStateDest")]
        public string VBcFcpStateDest { get; set; }

        [JsonProperty("vBcStateDest")]
        public string VBcStateDest { get; set; }

        [JsonProperty("vFcpStateDest")]
        public string VFcpStateDest { get; set; }

        [JsonProperty("vIcmsStateDest")]
        public string VIcmsStateDest { get; set; }

        /// <summary>
        /// The other amount keys end in StateDest but this one ends in StateSend; output uses this
        /// exact spelling.
        /// </summary>
        [JsonProperty("vIcmsStateSend")]
        public string VIcmsStateSend { get; set; }
    }
}
