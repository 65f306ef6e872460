/*
 * Compact item row with code, description, adjustment, status and last-entry, previous and current
 * average costs, validated with the same limits as the fuller inventory models.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class RetornaSqlSimplificado
    {
		[Required]
		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		public int ItemEstoque { get; set; }

		[Required]
		[MaxLength(20)]
		public string CodigoItem { get; set; }

		[Required]
		[MaxLength(90)]
		public string Descricao { get; set; }

		/// <summary>
		/// QtdAjuste is double and the costs are decimal, so multiplying them needs an explicit
		/// cast.
		/// </summary>
		[Required]
		public double QtdAjuste { get; set; }

		[Required]
		public char Situacao { get; set; }

		[Required]
		public decimal CustoUltimaEntrada { get; set; }

		[Required]
		public decimal CustoMedioAnterior { get; set; }

		[Required]
		public decimal CustoMedio { get; set; }
	}
}
