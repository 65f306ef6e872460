/*
 * Body for opening a new service order, with the vehicle's VIN nested in a "vinProduct" object.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	public class ScaOrdemServicoNewRequest
	{
		[JsonProperty(PropertyName = "organizationId")]
		public string OrganizationId { get; set; }

		[JsonProperty(PropertyName = "plannedDate")]
		public string PlannedDate { get; set; }

		[JsonProperty(PropertyName = "vinProduct")]
		public VinProduct VinProduct { get; set; }
	}

	/// <summary>
	/// Wrapper that makes the VIN serialize as {"vin": ...} inside the parent request.
	/// </summary>
	public class VinProduct
	{
		[JsonProperty(PropertyName = "vin")]
		public string Vin { get; set; }
	}
}
