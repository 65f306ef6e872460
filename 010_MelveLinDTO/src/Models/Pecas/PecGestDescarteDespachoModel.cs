/*
 * Row combining NotaFiscal, customer, group and stock-item fields, with a digit-count Range on
 * each whole number and MaxLength on each string. Every member except Saldo carries Required. On
 * the numeric and DateTime members that check cannot fail, so in practice it only rejects null or
 * blank strings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;
public class PecGestDescarteDespachoModel {

	[Required]
	[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
	public int Empresa { get; set; }

	/// <summary>
	/// Revenda is capped at two digits, 0 to 99, which is tighter than the six-digit limit on
	/// Empresa.
	/// </summary>
	[Required]
	[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
	public int Revenda { get; set; }

	/// <summary>
	/// The bound is larger than an int, so the double overload of Range does the comparison:
	/// 999999999999 passes and 1000000000000 fails.
	/// </summary>
	[Required]
	[Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
	public long NumeroNotaFiscal { get; set; }

	[Required]
	[MaxLength(5)]
	public string SerieNotaFiscal { get; set; }

	[Required]
	[MaxLength(5)]
	public string TipoTransacao { get; set; }

	[Required]
	public DateTime DtaDocumentoNF { get; set; }

	[Required]
	[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
	public int Contador { get; set; }

	[Required]
	[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
	public int OrdemItemNf { get; set; }

	[Required]
	[MaxLength(70)]
	public string NomeCliente { get; set; }

	[Required]
	[Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
	public int Cliente { get; set; }

	[Required]
	[MaxLength(50)]
	public string RazaoSocial { get; set; }

	[Required]
	[Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
	public int Grupo { get; set; }

	[Required]
	[MaxLength(40)]
	public string DesGrupo { get; set; }

	[Required]
	[MaxLength(4)]
	public string Marca { get; set; }

	[Required]
	[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
	public int ItemEstoque { get; set; }

	[Required]
	[MaxLength(90)]
	public string DesItemEstoque { get; set; }

	/// <summary>
	/// Quantidade has no Range, so negative or fractional values pass.
	/// </summary>
	[Required]
	public double Quantidade { get; set; }

	[Required]
	[MaxLength(2)]
	public string UnidadeMedida { get; set; }

	public decimal? Saldo { get; set; }
}
