/*
 * Groups the Mecanico and SeparadorPecas signatures, each optional and each holding an Id, the
 * Assinatura text and its date.
 */
namespace MelveLin.DTO.Requests.Pecas
{
	public class PecRomaneioAssinaturasRequest
	{
		public PecRomaneioAssinaturaRequest? Mecanico { get; set; }
		public PecRomaneioAssinaturaRequest? SeparadorPecas { get; set; }
	}
	public class PecRomaneioAssinaturaRequest
	{
		public long? Id { get; set; }
		public string? Assinatura { get; set; }
		public DateTime? DataAssinatura { get; set; }
	}
}
