/*
 * Holds one installment option, a number and a total as ints, written under the keys number and
 * total.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro
{
    public class ParcelasModel
    {
        [JsonProperty(PropertyName = "number")]
        public int Numero { get; set; }

        [JsonProperty(PropertyName = "total")]
        public int Valor { get; set; }
    }
}
