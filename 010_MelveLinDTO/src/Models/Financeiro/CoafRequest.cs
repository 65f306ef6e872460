/*
 * Base for COAF requests, carrying Empresa and Revenda; the cancellation subtype adds an Id, the
 * occurrences to cancel and a Motivo.
 */
using MelveLin.DTO.Models.Financeiro.Integracao.Coaf;

namespace MelveLin.DTO.Models.Financeiro;

public class CoafRequest
{
	public int Empresa { get; set; }
	public int Revenda { get; set; }
}

public class CoafCancelamentoRequest : CoafRequest
{
	public string Id { get; set; }
	public List<OcorrenciaCancelamento> Ocorrencias { get; set; }
	public string Motivo { get; set; }
}
