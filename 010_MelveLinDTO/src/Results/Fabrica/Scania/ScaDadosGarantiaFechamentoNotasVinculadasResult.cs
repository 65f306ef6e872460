/*
 * A pair of optional note numbers; either one may be null independently of the other.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaDadosGarantiaFechamentoNotasVinculadasResult
	{
        public long? NroNotaFiscalPeca { get; set; }

        public long? NroNotaFiscalServico { get; set; }
    }
}
