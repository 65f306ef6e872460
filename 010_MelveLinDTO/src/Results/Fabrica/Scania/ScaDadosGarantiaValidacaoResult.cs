/*
 * Minimal state of one IdGarantia: NroRr, NroRrOrigem, the situation code, a single-character
 * Reconsideracao and an optional IdRetornoGarantia.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaValidacaoResult
	{
        public long IdGarantia { get; set; }

        public string? NroRr { get; set; }

        public string? NroRrOrigem { get; set; }

        public string? CodSituacaoRr { get; set; }

        public char? Reconsideracao { get; set; }

        public long? IdRetornoGarantia { get; set; }

    }
}
