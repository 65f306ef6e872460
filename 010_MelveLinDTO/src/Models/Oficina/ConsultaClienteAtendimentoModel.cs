/*
 * Holds a billing client, tax-incidence flags and ValBasePcc for a client lookup. Only Fisjur is
 * marked Required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
	public class ConsultaClienteAtendimentoModel
	{
		public int? ClienteFaturamento { get; set; }
		public char? CalculaPccPecas { get; set; }
		public char? IncidePisSt { get; set; }
		public char? IncideCofinsSt { get; set; }
		public char? IncideCsll { get; set; }
		public decimal? ValBasePcc { get; set; }
		/// <summary>
		/// Required never fails on a char, so a Fisjur that was not set stays '\0' and still passes
		/// validation.
		/// </summary>
		[Required]
		public char Fisjur { get; set; }

	}
}
