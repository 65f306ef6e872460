/*
 * Base request for shipments, identified by company and dealer. The derived types add an operation
 * location or a contact.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	public class ScaRemessaCwsRequest
	{
		/// <summary>
		/// These ranges start at 1, unlike those of the report requests, so 0 fails here.
		/// </summary>
		[Required(ErrorMessage = "O campo Empresa é obrigatório.")]
		[Range(1, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int Empresa { get; set; }

		[Required(ErrorMessage = "O campo Revenda é obrigatório.")]
		[Range(1, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Revenda { get; set; }
	}

	public class ScaRemessaOperacaoCwsRequest : ScaRemessaCwsRequest
	{
		[Range(1, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int IdLocalOperacao { get; set; }
	}

	public class ScaRemessaContatoCwsRequest : ScaRemessaCwsRequest
	{
		/// <summary>
		/// The range bounds are given as doubles, so the long is compared as a double. A contact of
		/// 10000000000 fails.
		/// </summary>
		[Required]
		[Range(1d, 9999999999d)]
		public long Contato { get; set; }
	}
}
