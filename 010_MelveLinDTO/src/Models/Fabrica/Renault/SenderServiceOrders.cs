/*
 * Sender block of a ServiceOrder under "Sender", holding a BIR code and name as strings.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    #region SenderServiceOrders

    public class SenderServiceOrders
    {
        [JsonProperty("BirCode")]
        public string BirCode { get; set; }

        [JsonProperty("BirName")]
        public string BirName { get; set; }
    }
    #endregion
}
