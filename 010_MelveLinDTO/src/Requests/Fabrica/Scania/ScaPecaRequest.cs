/*
 * JSON bodies for a part. The base type carries description, number and quantity, and the derived
 * type adds an id.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	public class ScaPecaRequest
	{
		[JsonProperty(PropertyName = "description")]
		public string Description { get; set; }

		[JsonProperty(PropertyName = "number")]
		public string Number { get; set; }

		/// <summary>
		/// The quantity is sent as a JSON string, not as a number.
		/// </summary>
		[JsonProperty(PropertyName = "quantity")]
		public string Quantity { get; set; }
	}

	public class ScaPecaIdRequest : ScaPecaRequest
	{
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }
	}
}
