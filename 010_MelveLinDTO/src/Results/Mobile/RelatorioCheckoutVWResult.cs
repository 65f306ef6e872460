/*
 * Plain data holders for the check-out report. DadosIniciaisRelatorioCheckoutVWResult carries the
 * header entirely as strings, dates and CPF included, so nothing here parses or validates them.
 */
namespace MelveLin.DTO.Results.Mobile
{
	public class DadosIniciaisRelatorioCheckoutVWResult
	{
		public string NomeFantasia { get; set; }
		public string NomeCliente { get; set; }
		public string EnderecoRevenda{ get; set; }
		public string Data { get; set; }
		public string DescricaoModelo { get; set; }
		public string Placa { get; set; }
		public string Chassi { get; set; }
		public string NomeVendedor { get; set; }
		public string PrismaCor { get; set; }
		public string AssinaturaCliente { get; set; }
		public string AnoModelo { get; set; }
		public string DescricaoCor { get; set; }
		public string CPF { get; set; }
		public string DescricaoCPF { get; set; }
	}

	/// <summary>
	/// Each row carries two checklist entries side by side under one category: a left one and a
	/// right one, each with its own id, description and OK mark. The OK marks are strings.
	/// </summary>
	public class DadosChecklistRelatorioCheckoutVWResult
	{
		public int Categoria { get; set; }
		public string DescricaoCategoria { get; set; }
		public int ItemEsquerdo { get; set; }
		public string DescricaoItemEsquerdo { get; set; }
		public string ItemOKEsquerdo { get; set; }
		public int ItemDireito { get; set; }
		public string DescricaoItemDireito { get; set; }
		public string ItemOKDireito { get; set; }
	}
}
