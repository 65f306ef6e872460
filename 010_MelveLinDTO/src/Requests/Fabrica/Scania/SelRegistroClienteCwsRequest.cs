/*
 * Selection of client records for one company, dealer and operation location.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	public class SelRegistroClienteCwsRequest
	{
		[Required]
		public int Empresa { get; set; }

		[Required]
		public int Revenda { get; set; }

		/// <summary>
		/// Nullable, so Required rejects a missing value.
		/// </summary>
		[Required]
		public int? IdLocalOperacaoCws { get; set; }

		/// <summary>
		/// A free string with no validation attribute.
		/// </summary>
		public string Selecionados { get; set; }
	}
}
