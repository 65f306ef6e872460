/*
 * Lookup data for a contract at finalization: a billing client, a Chassi of at most 17 characters
 * and a ContratoRevisao number.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class ConsultaContratoFinalizacaoModel
{
	public int? ClienteFaturamento { get; set; }

	[MaxLength(17)]
	public string? Chassi { get; set; }

	public long? ContratoRevisao { get; set; }


}
