/*
 * Carries the search filters for a vehicle-model query as JSON. Json.NET writes each property
 * under the key in its attribute, so YearStart goes out as year_start_less_than_or_equal_to and
 * YearEnd as year_end_greater_than_or_equal_to.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiculoCredereModel
    {
        [JsonProperty(PropertyName = "q")]
        public string PesquisaGeral { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "molicar_code")]
        public string MolicarCode { get; set; }

        [JsonProperty(PropertyName = "name_molicar_fipe")]
        public string NameMolicarFipe { get; set; }

        /// <summary>
        /// Nullable ids let a filter be left unset. Under Json.NET defaults an unset filter is
        /// still written as null rather than dropped.
        /// </summary>
        [JsonProperty(PropertyName = "fuel_id")]
        public int? FuelId { get; set; }

        [JsonProperty(PropertyName = "year_start_less_than_or_equal_to")]
        public int? YearStart { get; set; }

        [JsonProperty(PropertyName = "year_end_greater_than_or_equal_to")]
        public int? YearEnd { get; set; }

        [JsonProperty(PropertyName = "vehicle_brand_id")]
        public int? VehicleBrandId { get; set; }

        [JsonProperty(PropertyName = "vehicle_type_id")]
        public int? VehicleTypeId { get; set; }
    }
}
