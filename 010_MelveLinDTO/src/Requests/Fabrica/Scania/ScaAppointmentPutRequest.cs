/*
 * Body for updating an appointment with its actual drop-off and pickup times and the mileage,
 * serialized with Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	public class ScaAppointmentPutRequest
	{
		[JsonProperty(PropertyName = "actualDropOffTime")]
		public string ActualDropOffTime { get; set; }

		[JsonProperty(PropertyName = "actualPickupTime")]
		public string ActualPickupTime { get; set; }

		/// <summary>
		/// Nullable, so a request can carry the times without a mileage.
		/// </summary>
		[JsonProperty(PropertyName = "mileage")]
		public int? Mileage { get; set; }
	}
}
