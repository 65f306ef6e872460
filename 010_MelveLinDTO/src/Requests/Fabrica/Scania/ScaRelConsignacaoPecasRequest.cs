/*
 * Filter for a consigned parts report over a date range, scoped to a company, a dealer and an
 * operation location, with an optional client id.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	public class ScaRelConsignacaoPecasRequest
	{
		[Required(ErrorMessage = "O campo Empresa é obrigatório.")]
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int Empresa { get; set; }

		[Required(ErrorMessage = "O campo Revenda é obrigatório.")]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Revenda { get; set; }

		[Required(ErrorMessage = "O campo DtaInicio é obrigatório.")]
		public DateTime DtaInicio { get; set; }

		[Required(ErrorMessage = "O campo DtaFim é obrigatório.")]
		public DateTime DtaFim { get; set; }

		/// <summary>
		/// Has no attribute, so 0 is accepted when no client is given.
		/// </summary>
		public int IdClienteCws { get; set; }
		
		/// <summary>
		/// Has no range check, so any int, including 0, passes.
		/// </summary>
		[Required(ErrorMessage = "O campo IdLocalOperacaoCws é obrigatório.")]
		public int IdLocalOperacaoCws { get; set; }
	}
}
