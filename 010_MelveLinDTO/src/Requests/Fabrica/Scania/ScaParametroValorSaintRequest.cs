/*
 * Settings for a web service: its link, user, password and a value. Data annotations check the
 * string lengths and the value's range.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	public class ScaParametroValorSaintRequest
	{
		[StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
		public string LinkWsSaint { get; set; }

		[StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
		public string UsuarioSaint { get; set; }

		[StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
		public string SenhaSaint { get; set; }

		/// <summary>
		/// The range is checked only when a value is set. Null passes, and 0 fails because the
		/// minimum is 1.
		/// </summary>
		[Range(1d, 9999999999d, ErrorMessage = "O campo {0} pode ter um entre {1} e {2}. ")]
		public double? ValorSaint { get; set; }

		/// <summary>
		/// Has no validation attribute, so any string is accepted.
		/// </summary>
		public string GetGOP { get; set; }
	}
}
