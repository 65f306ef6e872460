/*
 * Only FreightMode is typed; Transporter, Vol and VehicleTransp are object, so their JSON passes
 * through untyped and callers must check the runtime type.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel
{
    public class Transp
    {
        [JsonProperty("freightMode")]
        public string FreightMode { get; set; }

        [JsonProperty("transporter")]
        public object Transporter { get; set; }

        [JsonProperty("vol")]
        public object Vol { get; set; }

        [JsonProperty("vehicleTransp")]
        public object VehicleTransp { get; set; }
    }
}
