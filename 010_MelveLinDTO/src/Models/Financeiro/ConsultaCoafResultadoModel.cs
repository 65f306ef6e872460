/*
 * One search result, held as nullable lists of lots, messages, occurrences, Enquadramentos and
 * Envolvidos rows, each tied to its lot by a Lote number.
 */
namespace MelveLin.DTO.Models.Financeiro;

public class ConsultaCoafResultadoModel
{
	public List<LoteCoafModel>? Lotes { get; set; }
	public List<MensagensLoteModel>? Mensagens { get; set; }
	public List<OcorrenciasLoteModel>? Ocorrencias { get; set; }
	public List<EnquadramentosOcorrenciaModel>? Enquadramentos { get; set; }
	public List<EnvolvidosOcorrenciaModel>? Envolvidos { get; set; }
}
