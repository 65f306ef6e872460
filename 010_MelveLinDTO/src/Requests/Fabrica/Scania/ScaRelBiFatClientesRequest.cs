/*
 * Parameters for a client billing BI report for one company and dealer over a date range, with a
 * flag for delivery by FTP.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	public class ScaRelBiFatClientesRequest
	{
		[Required(ErrorMessage = "O campo Empresa é obrigatório.")]
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int Empresa { get; set; }

		/// <summary>
		/// Limited to 0 through 99, so 100 fails validation.
		/// </summary>
		[Required(ErrorMessage = "O campo Revenda é obrigatório.")]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Revenda { get; set; }

		/// <summary>
		/// The dates carry no attributes, and when unset they default to DateTime.MinValue.
		/// </summary>
		public DateTime DtaInicio { get; set; }

		public DateTime DtaFim { get; set; }

		public bool EnviarFtp { get; set; }
	}
}
