/*
 * Collects the tax sections, each a nested object under its own key, plus a string total.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel
{
    public class Tax
    {
        [JsonProperty("cofins")]
        public Cofins Cofins { get; set; }

        [JsonProperty("icms")]
        public Icms Icms { get; set; }

        [JsonProperty("icmsStateDest")]
        public IcmsStateDest IcmsStateDest { get; set; }

        [JsonProperty("ipi")]
        public Ipi Ipi { get; set; }

        [JsonProperty("pis")]
        public Pis Pis { get; set; }

        /// <summary>
        /// The total stays a string like the group values, so no numeric rounding happens here.
        /// </summary>
        [JsonProperty("vTotTax")]
        public string VTotTax { get; set; }

        /// <summary>
        /// Unset groups serialize as null under default settings rather than being left out.
        /// </summary>
        [JsonProperty("cofinsST")]
        public CofinsST CofinsST { get; set; }

        [JsonProperty("pisST")]
        public PisST PisST { get; set; }

        [JsonProperty("issqn")]
        public Issqn Issqn { get; set; }

        [JsonProperty("ii")]
        public Ii Ii { get; set; }
    }
}
