/*
 * One message attached to a lot by Lote, with a sequence, text and error code. All four fields are
 * Required, and the numbers are ranged from 1, so a zero or empty field fails validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro;

public class MensagensLoteModel
{
	[Required]
	[Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 999999999999.")]
	public long Lote { get; set; }

	[Required]
	[Range(1, 999, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 999.")]
	public int SequenciaMensagem { get; set; }

	[Required]
	[MaxLength(30, ErrorMessage = "O campo {0} aceita no máximo 80 caracteres.")]
	public string Descricao { get; set; }

	[Required]
	[Range(1, 99999, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 99999.")]
	public int CodErro { get; set; }
}
