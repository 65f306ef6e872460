/*
 * Carries one invoice's identifiers (access key, number, series, transaction type, counter)
 * together with a customer code and name, with no validation rules.
 */
namespace MelveLin.DTO.Models.Faturamento
{
	public class AbreTelaEventoRequest
	{
		public string NfeChaveAcesso { get; set; }
		public long? NumeroNotaFiscal { get; set; }
		public string SerieNotaFiscal { get; set; }
		public string TipoTransacao { get; set; }
		public int? Contador { get; set; }
		public int? Cliente { get; set; }
		public string NomeCliente { get; set; }
	}
}
