/*
 * Wraps a nullable amount as a double, serialized as an object such as {"value": 12.5}.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class CustomMoney {
        public CustomMoney(double? value = null) {
            this.Value = value;
        }

        [JsonProperty("value")]
        public double? Value { get; set; }
    }
}
