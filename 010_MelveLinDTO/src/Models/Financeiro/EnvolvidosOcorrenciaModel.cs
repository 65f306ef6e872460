/*
 * One party involved in a COAF occurrence, keyed by Lote, SeqOcorrencia and SeqEnvolvido. It holds
 * a document, a name, a party type, and coded flags for public servant, obliged person and PEP,
 * each paired with a description string. The client and title fields at the end are nullable and
 * carry no validation. The coded flags are plain ints, so an omitted value deserializes as 0,
 * which passes Required and their 0-based ranges.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro;

public class EnvolvidosOcorrenciaModel
{
	/// <summary>
	/// Range rejects the default 0, so an unset Lote fails validation; the same holds for both
	/// sequence numbers.
	/// </summary>
	[Required]
	[Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 999999999999")]
	public long Lote { get; set; }
	
	[Required]
	[Range(1, 55555, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 55555")]
	public int SeqOcorrencia { get; set; }

	[Required]
	[Range(1, 55555, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 55555")]
	public int SeqEnvolvido { get; set; }
	
	/// <summary>
	/// The document is held as a number, so leading zeros are dropped: 01234567890 becomes
	/// 1234567890. The 14-digit cap fits a CNPJ.
	/// </summary>
	[Required]
	[Range(1, 99999999999999, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 99999999999999")]
	public long CpfCnpj { get; set; }
	
	[Required]
	[MaxLength(150, ErrorMessage = "O campo {0} aceita no máximo 150 caracteres")]
	public string Nome { get; set; }
	
	[Required]
	[Range(1, 999, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 999")]
	public int CodTipoEnvolvido { get; set; }

	[Required]
	[MaxLength(100, ErrorMessage = "O campo {0} aceita no máximo 100 caracteres")]
	public string DesTipoEnvolvido { get; set; }
	
	[Required]
	[Range(0, 4, ErrorMessage = "O campo {0} aceita apenas os valores entre 0 e 4. " +
	                            "0 -> Não é " +
	                            "1 -> É Serv. Púb. " +
	                            "2 -> SPF "+
	                            "3 -> SPE "+
	                            "4 -> SMP")]
	public int ServidorPublico { get; set; }
	/// <summary>
	/// Text form of ServidorPublico; nothing in this class keeps the two values in step.
	/// </summary>
	public string ServidorPublicoDesc { get; set; }

	[Required]
	[Range(0, 1, ErrorMessage = "O campo {0} aceita apenas os valores entre 0 e 1. " +
	                            "0 -> Não é pessoa obrigada " +
	                            "1 -> É pessoa obrigada")]
	public int PessoaObrigatoria { get; set; }
	public string PessoaObrigatoriaDesc { get; set; }
	public string MeiDesc { get; set; }
	public string MeDesc { get; set; }
	public string EiReliDesc { get; set; }
	
	[Required]
	[Range(0, 1, ErrorMessage = "O campo {0} aceita apenas os valores entre 0 e 1. " +
	                            "0 -> Não é pessoa obrigada " +
	                            "1 -> É pessoa obrigada")]
	public int Pep { get; set; }
	public string PepDesc { get; set; }

	public int? Cliente { get; set; }
	public int? Empresa { get; set; }
	public int? Revenda { get; set; }
	public long? NumeroTitulo { get; set; }
	public string NumeroDuplicata { get; set; }
	public string TipoTitulo { get; set; }
}
