/*
 * One Enquadramento code and description tied to an occurrence through Lote and SeqOcorrencia,
 * plus client and title keys.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro;

public class EnquadramentosOcorrenciaModel
{
	[Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999999999.")]
	public long? Lote { get; set; }
	public int? SeqOcorrencia { get; set; }
	/// <summary>
	/// The property is nullable, so Required rejects a missing code, and a present code must lie in
	/// 1-999.
	/// </summary>
	[Required]
	[Range(1, 999, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 999.")]
	public int? CodEnquadramento { get; set; }
	[Required]
	[MaxLength(100, ErrorMessage = "O campo {0} aceita no máximo 100 caracteres.")]
	public string DesEnquadramento { get; set; }
	public int? Cliente { get; set; }
	public int? Empresa { get; set; }
	public int? Revenda { get; set; }
	public long? NumeroTitulo { get; set; }
	public string NumeroDuplicata { get; set; }
	public string TipoTitulo { get; set; }
}
