/*
 * Newtonsoft reply to a simulation. Its "data" object carries the simulation uuid and the list of
 * conditions returned. Each condition holds a down payment and financed amount as integers.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class RetornoSimulacaoModel
    {
        [JsonProperty(PropertyName = "data")]
        public dataModel Simulacao { get; set; }
    }

    public class dataModel
    {
        [JsonProperty("uuid")]
        public string? Uuid { get; set; }
        /// <summary>
        /// Null if the reply has no "conditions" key. Check before iterating.
        /// </summary>
        [JsonProperty("conditions")]
        public List<Condition> Conditions { get; set; }
    }

    public class Condition
    {
        [JsonProperty("down_payment")]
        public int DownPayment { get; set; }
        [JsonProperty("financed_amount")]
        public int FinancedAmount { get; set; }
    }
}
