/*
 * Extends FatMovimentoCapaBaseModel with non-nullable decimal invoice totals for quantities,
 * goods, costs, services and withheld amounts.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
	public class TotalizadoresFatMovimentoCapaModel: FatMovimentoCapaBaseModel
	{
		/// <summary>
		/// Required on a non-nullable decimal never fails, so an omitted total arrives as 0 and
		/// passes validation.
		/// </summary>
		[Required]
		public decimal TotQuantidades { get; set; }
		[Required]
		public decimal TotMercadoria { get; set; }
		[Required]
		public decimal TotCustoMedio { get; set; }
		[Required]
		public decimal TotCustoReposicao { get; set; }
		[Required]
		public decimal TotServicos { get; set; }
		[Required]
		public decimal ValCustoMedioSemIcmsret { get; set; }
		[Required]
		public decimal ValCustoMedioTerceiros { get; set; }
		[Required]
		public decimal ValBaseRetido { get; set; }
		[Required]
		public decimal ValRetido { get; set; }
	}
}
