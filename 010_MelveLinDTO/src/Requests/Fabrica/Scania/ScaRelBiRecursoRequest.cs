/*
 * Parameters for a resource BI report for one company and dealer over a date range, optionally
 * limited to given mechanics, with a flag for delivery by FTP.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	public class ScaRelBiRecursoRequest
	{
		[Required(ErrorMessage = "O campo Empresa é obrigatório.")]
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int Empresa { get; set; }

		[Required(ErrorMessage = "O campo Revenda é obrigatório.")]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Revenda { get; set; }

		public DateTime DtaInicio { get; set; }

		public DateTime DtaFim { get; set; }

		/// <summary>
		/// Not required, so this array may be null.
		/// </summary>
		public string[] Mecanico { get; set; }

		public bool EnviarFtp { get; set; }
	}
}
