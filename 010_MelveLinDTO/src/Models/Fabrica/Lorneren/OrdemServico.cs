/*
 * Wraps one dealer service order id, serialized as dealerServiceOrderId.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class OrdemServico
    {
        [JsonProperty("dealerServiceOrderId")]
        public string? DealerServiceOrderId { get; set; }
    }
}
