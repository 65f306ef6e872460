/*
 * One reported occurrence within a lot. It holds a sequence, the communicant document, the fact
 * period, and the Empresa, Revenda, title and client concerned. It also holds the location, four
 * optional amounts, a rectification flag, detail text, and the origin and COAF numbers. Int and
 * long fields with a Range reject the default 0 even without Required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro;

public class OcorrenciasLoteModel
{
	[Required]
	[Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 999999999999.")]
	public long Lote { get; set; }

	[Range(1,99999, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 99999.")]
	public int SequenciaOcorrencia { get; set; }
	/// <summary>
	/// Held as text, unlike the numeric CpfCnpj of EnvolvidosOcorrenciaModel, so leading zeros
	/// survive.
	/// </summary>
	public string CpfCnpjComunic { get; set; }
	[MaxLength(80, ErrorMessage = "O campo {0} aceita no máximo 80 caracteres.")]
	public string NumeroOcorrencia { get; set; }
	public DateTime? DataInicioFato { get; set; }
	public DateTime? DataFimFato { get; set; }
	public int Empresa { get; set; }
	public int Revenda { get; set; }
	[Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 999999999999.")]
	public long Titulo { get; set; }
	/// <summary>
	/// MaxLength lets null through, so Duplicata and Tipo may be absent but never longer than 2
	/// characters.
	/// </summary>
	[MaxLength(2, ErrorMessage = "O campo {0} aceita no máximo 2 caracteres.")]
	public string Duplicata { get; set; }
	[Required]
	[Range(1,99999999, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 99999999.")]
	public int Cliente { get; set; }
	[MaxLength(2, ErrorMessage = "O campo {0} aceita no máximo 2 caracteres.")]
	public string Tipo { get; set; }
	public string DesMunicipio { get; set; }
	public string Uf { get; set; }
	public decimal? ValorCred { get; set; }
	public decimal? ValorDeb { get; set; }
	public decimal? ValorProv { get; set; }
	public decimal? ValorProp { get; set; }
	
	/// <summary>
	/// Whole-value match on a non-nullable char: the default '\0' fails, so every occurrence must
	/// state S or N.
	/// </summary>
	[RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita apenas os caracteres S ou N.")]
	public char Retificada { get; set; }
	public string Detalhamento { get; set; }
	[Required]
	[MaxLength(80, ErrorMessage = "O campo {0} aceita no máximo 80 caracteres.")]
	public string NumeroOrigem { get; set; }
	[Required]
	[Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 999999999999.")]
	public long NumeroCoaf { get; set; }
	public string Autenticacao { get; set; }
}
