/*
 * Tax group under "issqn" in Tax with eleven string fields, so codes and amounts keep leading
 * zeros and decimal text as received.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel
{
    public class Issqn
    {
        /// <summary>
        /// Key "cLiSTServ" has mixed case; Newtonsoft falls back to case-insensitive matching on
        /// read but writes this exact spelling.
        /// </summary>
        [JsonProperty("cLiSTServ")]
        public string CLiSTServ { get; set; }

        [JsonProperty("cMun")]
        public string CMun { get; set; }

        [JsonProperty("cMunGf")]
        public string CMunGf { get; set; }

        [JsonProperty("cCountry")]
        public string CCountry { get; set; }

        [JsonProperty("cService")]
        public string CService { get; set; }

        [JsonProperty("indIncentive")]
        public string IndIncentive { get; set; }

        [JsonProperty("indIss")]
        public string IndIss { get; set; }

        [JsonProperty("vRate")]
        public string VRate { get; set; }

        [JsonProperty("vBc")]
        public string VBc { get; set; }

        [JsonProperty("vIssqn")]
        public string VIssqn { get; set; }

        [JsonProperty("vIssRet")]
        public string VIssRet { get; set; }
    }
}
