/*
 * COAF settings for an Empresa and Revenda. They cover the environment, integration switches, the
 * communicant document and minimum value. They also hold the integration directory, the e-CPF
 * certificate path and password, and two service endpoints. A block of Default* values sets
 * selection and filters, and the marked Enquadramentos are listed. Single-letter switches are
 * nullable chars checked by whole-value regexes, so null passes and any set value must be exactly
 * one allowed letter.
 */
using MelveLin.DTO.Models.Financeiro.Integracao.Coaf;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro;

public class ParametrosCoafModel
{
	/// <summary>
	/// The Range excludes 0, so a missing Empresa fails validation even though an int is never
	/// null.
	/// </summary>
	[Required]
	[Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999.")]
	public int Empresa { get; set; }

	[Range(1, 99, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 99.")]
	public int Revenda { get; set; }

	[Range(1,2,ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 2.")]
	public int? Ambiente { get; set; }
	
	[RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita apenas os caracteres S ou N.")]
	public char? UtilizaIntegracao { get; set; }

	[Range(1, 99999999999999, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 99999999999999.")]
	public string CnpjCpfComunicante { get; set; }

	/// <summary>
	/// The bounds are doubles, so the limit at the top is compared apbrirazotely.
	/// </summary>
	[Range(1,999999999999.99, ErrorMessage = "O campo {0} aceita apenas os valores entre 1 e 999999999999.99.")]
	public decimal? ValorMinimo { get; set; }

	/// <summary>
	/// The two path fields allow 300 characters and the two endpoint fields allow 400. MaxLength
	/// lets null through, so each may be left unset.
	/// </summary>
	[MaxLength(300, ErrorMessage = "O campo {0} aceita no máximo 300 caracteres.")]
	public string DiretorioIntegracao { get; set; }

	[MaxLength(300, ErrorMessage = "O campo {0} aceita no máximo 300 caracteres.")]
	public string CaminhoCertificadoEcpf { get; set; }

	[MaxLength(400, ErrorMessage = "O campo {0} aceita no máximo 400 caracteres.")]
	public string WebServiceHomologacao { get; set; }

	[MaxLength(400, ErrorMessage = "O campo {0} aceita no máximo 400 caracteres.")]
	public string WebServiceProducao { get; set; }

	[RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita apenas os caracteres 'S' ou 'N'.")]
	public char? InformarSocios { get; set; }

	[MaxLength(50, ErrorMessage = "O campo {0} aceita no máximo 50 caracteres.")]
	public string SenhaCertificadoEcpf { get; set; }

	public int? DefaultMesesSelecao { get; set; }

	[RegularExpression(@"[EC]", ErrorMessage = "O campo {0} aceita apenas os caracteres E ou C.")]
	public char? DefaultTipoEmissao { get; set; }

	[RegularExpression(@"[CBA]", ErrorMessage = "O campo {0} aceita apenas os caracteres C, B ou A.")]
	public char? DefaultTipoLancamento { get; set; }
	public string DefaultEmpresaRevenda { get; set; }
	public decimal? DefaultValorMinimoListar { get; set; }
	public decimal? DefaultValorMinimoTotalizar { get; set; }
	public string DefaultOrigem { get; set; }

	/// <summary>
	/// S, N or T, one more choice than the S/N switches. The same set applies to the next four
	/// flags.
	/// </summary>
	[RegularExpression(@"[SNT]", ErrorMessage = "O campo {0} aceita apenas os caracteres S, N ou T.")]
	public char? DefaultMei { get; set; }
	
	[RegularExpression(@"[SNT]", ErrorMessage = "O campo {0} aceita apenas os caracteres S, N ou T.")]
	public char? DefaultMe { get; set; }

	[RegularExpression(@"[SNT]", ErrorMessage = "O campo {0} aceita apenas os caracteres S, N ou T.")]
	public char? DefaultEiReli { get; set; }

	[RegularExpression(@"[SNT]", ErrorMessage = "O campo {0} aceita apenas os caracteres S, N ou T.")]
	public char? DefaultPep { get; set; }

	[RegularExpression(@"[SNT]", ErrorMessage = "O campo {0} aceita apenas os caracteres S, N ou T.")]
	public char? DefaultPessoaObrigada { get; set; }
	
	/// <summary>
	/// Same 0-4 scale as EnvolvidosOcorrenciaModel.ServidorPublico.
	/// </summary>
	[Range(0,4,ErrorMessage = "O campo {0} permite valores 0, 1, 2, 3, 4")]
	public int? DefaultServidorPublico { get; set; }

	/// <summary>
	/// Null and empty lists both pass validation; nothing in this class requires any Enquadramento
	/// to be marked.
	/// </summary>
	public List<FinCoafEnquadramentoModel>? EnquadramentosMarcados { get; set; }

	public string? ServidorMelveLin { get; set; }

	[RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita apenas os caracteres S ou N.")]
	public char? AcumularValoresTitulos { get; set; }

	/// <summary>
	/// The only switch with a default: a new instance reads 'N' instead of null.
	/// </summary>
	[RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita apenas os caracteres S ou N.")]
	public char? UtilizaWebService { get; set; } = 'N';
}
