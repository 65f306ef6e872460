/*
 * Holds company, revenda and user, each marked Required. As ints they are never null, so Required
 * always passes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.TransfSimplificada
{
	public class FiliaisTransferenciaDadosAdicionais
	{
		[Required]
		public int Empresa { get; set; }

		[Required]
		public int Revenda { get; set; }
		
		[Required]
		public int Usuario { get; set; }
	}
}
