namespace MelveLin.DTO.Results.Mobile
{
	/// <summary>
	/// Header fields of the Lorneren 2W check-in report. All are strings, so they are printed as
	/// received.
	/// </summary>
	public class RelatorioCheckinLorneren2WDadosIniciaisResult
	{
		public string NomeFantasia { get; set; }
		public string NomeCliente { get; set; }
		public string ModeloAno { get; set; }
		public string Placa { get; set; }		
		/// <summary>
		/// Data is a string, not a DateTime. Its format is whatever the producer supplies, and it
		/// is never parsed here.
		/// </summary>
		public string Data { get; set; }
		public string NroOs { get; set; }

	}
}
