/*
 * Parameters for a product line BI report: the company and dealer, a list of dealers to filter by,
 * and a flag for delivery by FTP.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	public class ScaRelBiLinhaProdutoRequest
	{
		[Required(ErrorMessage = "O campo Empresa é obrigatório.")]
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int Empresa { get; set; }

		[Required(ErrorMessage = "O campo Revenda é obrigatório.")]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Revenda { get; set; }

		/// <summary>
		/// Required rejects a null array, but an empty array still passes.
		/// </summary>
		[Required(ErrorMessage = "O campo Revenda é obrigatório.")]
		public string[] RevendaFiltro { get; set; }

		public bool EnviarFtp { get; set; }
	}
}
