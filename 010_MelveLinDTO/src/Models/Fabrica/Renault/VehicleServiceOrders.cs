/*
 * Vehicle block of a ServiceOrder under "Vehicle". It holds fields such as brand, chassis, plate,
 * manufacture and model years, sale date and current km, all kept as strings so no number or date
 * is parsed.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    #region VehicleServiceOrders
    public class VehicleServiceOrders
    {
        /// <summary>
        /// Same name and key as the enclosing ServiceOrder.Vehicle, but here it is a plain string
        /// inside that block.
        /// </summary>
        [JsonProperty("Vehicle")]
        public string Vehicle { get; set; }

        /// <summary>
        /// Years are strings here, while VeiculoServiceOrdersDto keeps them as int.
        /// </summary>
        [JsonProperty("YearFac")]
        public string YearFac { get; set; }

        [JsonProperty("YearModel")]
        public string YearModel { get; set; }

        [JsonProperty("Chassi")]
        public string Chassi { get; set; }

        [JsonProperty("CurrentFuel")]
        public string CurrentFuel { get; set; }

        [JsonProperty("Colo")]
        public string Colo { get; set; }

        [JsonProperty("DateSell")]
        public string DateSell { get; set; }

        [JsonProperty("Brand")]
        public string Brand { get; set; }

        [JsonProperty("MotorNumber")]
        public string MotorNumber { get; set; }

        [JsonProperty("Plate")]
        public string Plate { get; set; }

        [JsonProperty("CurrentKm")]
        public string CurrentKm { get; set; }
    }
    #endregion
}
