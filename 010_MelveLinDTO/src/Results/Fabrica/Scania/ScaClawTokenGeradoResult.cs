/*
 * Four text fields of a token reply, the SSOToken value among them; none of them is checked.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaClawTokenGeradoResult
	{
		public string? InterfaceVersion { get; set; }
		public string? ResultCode { get; set; }
		public string? Description { get; set; }
		public string? SSOToken { get; set; }

	}
}
