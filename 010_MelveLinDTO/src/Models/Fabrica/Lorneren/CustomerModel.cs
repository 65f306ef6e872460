/*
 * Describes the vehicle attached to a Customer: family, model, year, version, mileage and plate,
 * each mapped to a camelCase JSON name.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class CustomerModel
    {
        [JsonProperty("familyType")]
        public string FamilyType { get; set; }

        [JsonProperty("familyCode")]
        public string? FamilyCode { get; set; }

        [JsonProperty("familyName")]
        public string? FamilyName { get; set; }

        [JsonProperty("modelCode")]
        public string ModelCode { get; set; }

        [JsonProperty("modelName")]
        public string ModelName { get; set; }

        /// <summary>
        /// ModelYear and ModelKm are plain ints, so a missing JSON value leaves them at 0 rather
        /// than null, while the string fields can be null.
        /// </summary>
        [JsonProperty("modelYear")]
        public int ModelYear { get; set; }

        [JsonProperty("modelVersion")]
        public string? ModelVersion { get; set; }

        [JsonProperty("modelKm")]
        public int ModelKm { get; set; }

        [JsonProperty("modelPlate")]
        public string? ModelPlate { get; set; }

    }
}
