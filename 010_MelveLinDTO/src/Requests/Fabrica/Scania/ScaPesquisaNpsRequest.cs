/*
 * Query for an NPS survey over a date range, scoped to the logged-in company and dealer.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	public class ScaPesquisaNpsRequest
	{
		/// <summary>
		/// The range 0 to 999999 allows at most six digits, so 1000000 fails.
		/// </summary>
		[Required(ErrorMessage = "O campo Empresa Logada é obrigatório.")]
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int EmpresaLogada { get; set; }

		[Required(ErrorMessage = "O campo Revenda Logada é obrigatório.")]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int RevendaLogada { get; set; }

		/// <summary>
		/// Required rejects null, empty and whitespace-only strings.
		/// </summary>
		[Required]
		public string Revendas { get; set; }

		[Required(ErrorMessage = "O campo DataInicio é obrigatório.")]
		public DateTime DataInicio { get; set; }

		/// <summary>
		/// Has no Required attribute, and when left unset it stays DateTime.MinValue.
		/// </summary>
		public DateTime DataFim { get; set; }
	}
}
