/*
 * Holds three small types: a request that saves a DesKit for an Empresa, a response with Mensagem
 * and Kit, and a lookup request by Empresa and Kit.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.Cadastro
{
	public class GravarKitDiagnosticoRequestModel
	{
		[Required]
		[Column("EMPRESA")]
		public int Empresa { get; set; }

		/// <summary>
		/// DesKit must be non-blank and at most 80 characters long; Required rejects null, empty
		/// and whitespace-only strings.
		/// </summary>
		[MaxLength(80)]
		[Required]
		[Column("DESKIT")]
		public string DesKit { get; set; }
    }

	public class GravarKitDiagnosticoResponse
	{
		public string Mensagem { get; set; }
		public int Kit { get; set; }
	}

	public class BuscaDadosKitRequestModel
    {
		[Required]
		[Column("EMPRESA")]
		public int Empresa { get; set; }

		[Required]
		[Column("KIT")]
		public int Kit { get; set; }
	}
}
