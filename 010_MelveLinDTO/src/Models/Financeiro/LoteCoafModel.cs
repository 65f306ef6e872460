/*
 * One COAF lot for an Empresa and Revenda, with its number, creation, send and cancel dates,
 * status and validation answer. The send and cancel dates are nullable; the creation date is not.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro;

public class LoteCoafModel
{
	[Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999999999.")]
	public long Lote { get; set; }

	[Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999.")]
	public int Empresa { get; set; }

	[Range(1, 99, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 99.")]
	public int Revenda { get; set; }
	public DateTime DataCriacao { get; set; }
	public DateTime? DataEnvio { get; set; }
	public DateTime? DataCancelamento { get; set; }
	/// <summary>
	/// The regex must match the whole value, so exactly one listed letter is allowed. An unset char
	/// is '\0', which fails, so the status must be set.
	/// </summary>
	[Required]
	[RegularExpression(@"[PEROC]", ErrorMessage = "O campo {0} aceita apenas os seguintes caracteres: 'P' -> Pendente " +
	                                              " 'E' -> Enviado " +
	                                              " 'R' -> Rejeitado " +
	                                              " 'O' -> Processado " +
	                                              " 'C' -> Cancelado.")]
	public char StatusLote { get; set; }
	
	/// <summary>
	/// Null passes, because the regex check skips null values.
	/// </summary>
	[RegularExpression(@"[12]", ErrorMessage = "O campo {0} aceita apenas os seguintes caracteres: " +
	                                              "'1' - Nenhum problema encontrado na validação ou " +
	                                              "'2' - Problemas encontrados na validação.")]
	public char? StatusResposta { get; set; }
}
