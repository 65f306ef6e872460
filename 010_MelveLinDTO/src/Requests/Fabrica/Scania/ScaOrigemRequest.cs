/*
 * JSON payload that pairs an id and a sequence number with an origin value and a description.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{

	public class ScaOrigemRequest
	{
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }

		/// <summary>
		/// A long, so sequence numbers beyond the int range still fit.
		/// </summary>
		[JsonProperty(PropertyName = "sequencia")]
		public long Sequencia { get; set; }

		[JsonProperty(PropertyName = "origem")]
		public ScaOrigem Origem { get; set; }

		[JsonProperty(PropertyName = "descricao")]
		public string Descricao { get; set; }
	}
}
