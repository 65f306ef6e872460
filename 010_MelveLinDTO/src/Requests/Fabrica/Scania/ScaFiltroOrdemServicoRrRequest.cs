/*
 * Search filter for service orders in one company and dealer, checked with data annotations. The
 * optional fields narrow the search, and the length limits cap text input.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	public class ScaFiltroOrdemServicoRrRequest
	{
		[Required]
		public int Empresa { get; set; }

		[Required]
		public int Revenda { get; set; }

		public int? NroOs { get; set; }

		/// <summary>
		/// Only this limit has its own message. The other limits use the default text.
		/// </summary>
		[MaxLength(11, ErrorMessage = "Campo deve ter no máximo 11 caracteres")]
		public string NroRr { get; set; }

		[MaxLength(14)]
		public string CgcCpf { get; set; }

		public string NomeCliente { get; set; }

		public string CodigoSituacaoRr { get; set; }

		[MaxLength(17)]
		public string Chassi { get; set; }

		[MaxLength(7)]
		public string Placa { get; set; }
	}
}
