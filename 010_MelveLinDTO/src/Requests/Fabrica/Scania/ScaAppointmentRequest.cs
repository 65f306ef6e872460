/*
 * Request body that wraps the agreed drop-off and pickup times in a nested "appointment" JSON
 * object.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	/// <summary>
	/// Both times are plain strings, and no date format is checked here.
	/// </summary>
	public class Appointment
	{
		[JsonProperty(PropertyName = "agreedDropOffTime")]
		public string AgreedDropOffTime { get; set; }

		[JsonProperty(PropertyName = "agreedPickupTime")]
		public string AgreedPickupTime { get; set; }
	}

	public class ScaAppointmentRequest
	{
		[JsonProperty(PropertyName = "appointment")]
		public Appointment Appointment { get; set; }
	}
}
