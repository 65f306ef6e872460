namespace MelveLin.DTO.Results.Mobile
{
	/// <summary>
	/// Signatures and totals for the Lorneren 2W check-in report. Totals are decimal, so part and
	/// service sums add up without binary rounding.
	/// </summary>
	public class RelatorioCheckinLorneren2WAssinaturasETotalResult
	{
		/// <summary>
		/// Signatures are carried as text. Their encoding is whatever the producer writes; nothing
		/// here checks or converts it.
		/// </summary>
		public string AssinaturaCliente { get; set; }
		public string AssinaturaRevenda { get; set; }
		/// <summary>
		/// Nothing here makes Total equal TotalPecas plus TotalServico. Each value is set on its
		/// own.
		/// </summary>
		public decimal Total { get; set; }
		public decimal TotalPecas { get; set; }
		public decimal TotalServico { get; set; }

	}
}
