/*
 * Holds one order line with an amount, a description and a quantity; the amount is an int, so a
 * value with a fractional part cannot be stored in it.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro
{
    public class ItensPedidosModel
    {
        [JsonProperty(PropertyName = "amount")]
        public int ValorUnitario { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string DescricaoItem { get; set; }

        [JsonProperty(PropertyName = "quantity")]
        public int QuantidadeItens { get; set; }
    }
}
