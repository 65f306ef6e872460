/*
 * Describes one part used by a scheduled service: factory code, amounts, dealer prices and dealer
 * code, each mapped to a camelCase JSON name.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ServiceParts
    {
        [JsonProperty("partCode")]
        public string PartCode { get; set; }

        /// <summary>
        /// Amounts and prices are floats, so values with more than about seven significant digits
        /// lose precision. PecasAux carries the same fields without JSON names.
        /// </summary>
        [JsonProperty("partAmmount")]
        public float PartAmmount { get; set; }

        [JsonProperty("dealerPartAmmount")]
        public float DealerPartAmmount { get; set; }

        [JsonProperty("dealerPartPrice")]
        public float DealerPartPrice { get; set; }

        [JsonProperty("dealerPartPpsPrice")]
        public float DealerPartPpsPrice { get; set; }

        [JsonProperty("dealerPartTotalPrice")]
        public float DealerPartTotalPrice { get; set; }

        [JsonProperty("dealerPartCode")]
        public string DealerPartCode { get; set; }
    }
}
