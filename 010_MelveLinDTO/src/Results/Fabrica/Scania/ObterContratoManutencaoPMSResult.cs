/*
 * Holds a maintenance contract record whose limits are declared through DataAnnotations
 * attributes. MaxLength caps string lengths and Required demands CurrentSituation. These limits
 * are checked only when something runs DataAnnotations validation on the object; setting a
 * property checks nothing.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ObterContratoManutencaoPMSResult
	{
		[MaxLength(10)]
		public string? ContractNumber { get; set;}
		[MaxLength(10)]
		public string? FinalDate { get; set; }
		[MaxLength(10)]
        public string? FinalKm { get; set; }
		/// <summary>
		/// CurrentSituation has no initializer, so it is null on a new instance and fails Required
		/// until set. An empty or whitespace-only string fails too.
		/// </summary>
		[MaxLength(50)]
		[Required]
        public string CurrentSituation { get; set; }
		[MaxLength(100)]
        public string? ContractType { get; set; }
        /// <summary>
        /// ChargeType and FlagLocal are single nullable characters, not strings, so no MaxLength
        /// applies to them.
        /// </summary>
        public char? ChargeType { get; set; }
        public char? FlagLocal { get; set; }
		[MaxLength(5)]
        public string? TipoContrato { get; set; }
		[MaxLength(5)]
        public string? HomeDealer { get; set; }
		[MaxLength(100)]
        public string? HomeDealerName { get; set; }
		[MaxLength(100)]
		public string? HomeDealerShortName { get; set; }
		[MaxLength(2)]
		public string? DiscountId { get; set; }
		[MaxLength(50)]
        public string? DiscountIdDescr { get; set; }
		[MaxLength(2)]
        public string? DiscountType { get; set; }
		[MaxLength(50)]
        public string? DiscountTypeDescr { get; set; }
        public double? DiscountValue { get; set; }
		[MaxLength(5)]
		public string? DealerId { get; set; }
		[MaxLength(100)]
        public string? Emails { get; set; }

	}
}
