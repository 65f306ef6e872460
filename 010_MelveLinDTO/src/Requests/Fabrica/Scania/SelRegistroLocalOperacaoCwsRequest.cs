/*
 * Selection of operation locations for one company and dealer, with the chosen items passed as one
 * string.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania {
	public class SelRegistroLocalOperacaoCwsRequest {
		[Required]
		public int Empresa { get; set; }

		[Required]
		public int Revenda { get; set; }

		public string Selecionados { get; set; }
	}
}
