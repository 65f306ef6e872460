/*
 * Search filter for COAF lots and occurrences. Every criterion is optional except EmpresaRevenda.
 * The attributes check only the format and range of each field.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro;

public class ConsultaCoafModel
{
	/// <summary>
	/// Required rejects null or empty text. The minimum of 3 fits one pair such as "0.0", while
	/// "'1.1','1.2'" has 11 characters; the limit is 1000.
	/// </summary>
	[Required]
	[StringLength(1000, MinimumLength = 3,ErrorMessage = "O campo {0} deve ser informado no mínimo uma empresa e revenda no padrão '0.0'. Caso tenha mais de uma, deve ser no padrão '1.1','1.2','3.3' e assim sucessivamente")] 
	public string? EmpresaRevenda { get; set; }
	public string[]? ListaEmpresaRevenda { get; set; }
	public DateTime? PeriodoInicial { get; set; }
	public string? DtaInicio { get; set; }

	public string? DtaFim { get; set; }
	public DateTime? PeriodoFinal { get; set; }

	[Range(1, 4, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 4 [1 - Envio, 2 - Cancelamento, 3 - Retificação, 4 - Todos].")]
	public int? TipoComunicacao { get; set; }

	[RegularExpression(@"[12]", ErrorMessage = "O campo {0} aceita apenas os seguintes caracteres: '1' - Nenhum problema encontrado na validação ou '2' - Problemas encontrados na validação.")]
	public char? StatusValidacao { get; set; }

	public string? Lote { get; set; }
	public string[]? Lotes { get; set; }

	/// <summary>
	/// The regex must match the whole value, so exactly one letter is allowed. This filter admits
	/// G, which LoteCoafModel.StatusLote does not.
	/// </summary>
	[RegularExpression(@"[PEROCG]", ErrorMessage = "O campo {0} aceita apenas os seguintes valores: P, E, R, O, C ou G")]
	public char? StatusLote { get; set; }

	[Range(1,99999999, ErrorMessage = "O campo {0} aceita valores de 1 a 99999999")]
	public int? Cliente { get; set; }
	
	public List<int> CodigosDeEnquadramento { get; set; } = new();
}
