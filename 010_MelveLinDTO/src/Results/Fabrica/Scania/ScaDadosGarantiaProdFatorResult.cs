/*
 * Holds the percentages and total values for one IdGarantia, each mapped through Column to an
 * upper-case database column.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaProdFatorResult
	{
		/// <summary>
		/// The upper bound does not fit an int, so Range uses its double overload. An IdGarantia
		/// above 9,999,999,999 or below 0 fails with the ten-digit message.
		/// </summary>
		[Required]
		[Range(0, 9_999_999_999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
		[Column("ID_GARANTIA")]
		public long IdGarantia { get; set; }
		[Column("PERCENTUAL_PECA")]
		public int? PercentualPeca { get; set; }
		[Column("PERCENTUAL_SERVICO")]
		public int? PercentualServico { get; set; }
		[Column("VALOR_TOTAL_PECA")]
		public decimal? ValorTotalPeca { get; set; }
		[Column("VALOR_TOTAL_SERVICO")]
		public decimal? ValorTotalServico { get; set; }
	}
}
