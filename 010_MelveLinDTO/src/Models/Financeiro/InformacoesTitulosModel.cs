/*
 * Joins a title's keys (Empresa, Revenda, Titulo, Duplicata, Tipo and client) with the same sale
 * and transaction fields as ConsultaEqualsCoreModel. Here DataEmissao is a DateTime rather than
 * text, and reference fields without an initializer start as null.
 */
namespace MelveLin.DTO.Models.Financeiro;

public class InformacoesTitulosModel
{
	public int? Empresa { get; set; }

	public int? Revenda { get; set; }

	public long? Titulo { get; set; }
	
	public int? CodCliente { get; set; }

	public string? EqualsIdAdquirente { get; set; }

	public string? Duplicata { get; set; }

	public string Tipo { get; set; } = null!;

	public string TipoCobranca { get; set; } = null!;

	public int NSR { get; set; }
	
	public string IdEstabelecimentoErp { get; set; } = null!;

	public DateTime DataEmissao { get; set; }

	public string NumeroUnicoERP { get; set; } = null!;

	public int NumeroUnicoNegocio { get; set; }

	public string NomeCliente { get; set; } = null!;

	public long DocCliente { get; set; }

	public string? ObsVenda { get; set; }

	public string? InfAdVenda1 { get; set; }

	public string? InfAdVenda2 { get; set; }

	public string? Cancelamento { get; set; }

	public string IdTransacao { get; set; }

	public string Autorizacao { get; set; }

	public string NSU { get; set; }

	public string TID { get; set; }

	public string? Documento { get; set; }

	public int Parcelas { get; set; }

	public string IdAdquirente { get; set; }

	public string IdBandeira { get; set; }

	/// <summary>
	/// Unlike the null! strings, this starts as "CC", so a row that never sets it still carries
	/// that value.
	/// </summary>
	public string IdFormaPagamento { get; set; } = "CC";
	
	public string IdMeioPagamento { get; set; }

	public string? ObsTrans { get; set; }

	public string? InfAdPag1 { get; set; }

	public string? InfAdPag2 { get; set; }
	
	public double Valor { get; set; }
}
