/*
 * Vehicle fields as flat strings, so years, codes, weights and identifiers keep leading zeros and
 * exact formatting through serialization. Keys use mixed casing that must be kept as written.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel
{
    public class VehicProd
    {
        [JsonProperty("yearFact")]
        public string YearFact { get; set; }

        [JsonProperty("yearMod")]
        public string YearMod { get; set; }

        [JsonProperty("cColor")]
        public string CColor { get; set; }

        [JsonProperty("cColorDenatran")]
        public string CColorDenatran { get; set; }

        [JsonProperty("chassi")]
        public string Chassi { get; set; }

        [JsonProperty("cilin")]
        public string Cilin { get; set; }

        [JsonProperty("cMod")]
        public string CMod { get; set; }

        [JsonProperty("cmt")]
        public string Cmt { get; set; }

        [JsonProperty("condVeic")]
        public string CondVeic { get; set; }

        /// <summary>
        /// The property is Dist but the key is "diST"; renaming the property leaves the JSON
        /// unchanged, while changing the key string changes what is read and written.
        /// </summary>
        [JsonProperty("diST")]
        public string Dist { get; set; }

        [JsonProperty("kindVeic")]
        public string KindVeic { get; set; }

        [JsonProperty("capacity")]
        public string Capacity { get; set; }

        [JsonProperty("nMotor")]
        public string NMotor { get; set; }

        [JsonProperty("nSerie")]
        public string NSerie { get; set; }

        [JsonProperty("grossW")]
        public string GrossW { get; set; }

        [JsonProperty("netW")]
        public string NetW { get; set; }

        [JsonProperty("pot")]
        public string Pot { get; set; }

        [JsonProperty("tpFuel")]
        public string TpFuel { get; set; }

        [JsonProperty("tpOp")]
        public string TpOp { get; set; }

        [JsonProperty("tpPaint")]
        public string TpPaint { get; set; }

        /// <summary>
        /// Key "tpReST" keeps its internal capitals; on read Newtonsoft falls back to
        /// case-insensitive matching, but output uses this spelling.
        /// </summary>
        [JsonProperty("tpReST")]
        public string TpReST { get; set; }

        [JsonProperty("tpVehic")]
        public string TpVehic { get; set; }

        /// <summary>
        /// Vin and Chassi are separate keys, each filled independently.
        /// </summary>
        [JsonProperty("vin")]
        public string Vin { get; set; }

        [JsonProperty("xColor")]
        public string XColor { get; set; }
    }
}
