/*
 * Wraps the check-in data to save together with a Solicitacao string and a CicloVidaContatoId, on
 * top of the base request fields.
 */
using Newtonsoft.Json;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Requests.Mobile;

namespace MelveLin.Oficina.CheckinOficina;

public class ManterCheckinMelveLinRequest : BeltaroAppRequest
{
	public ManterCheckinVWRequest DadosCheckin { get; set; }
	public string Solicitacao { get; set; }

	public int CicloVidaContatoId { get; set; }
}
