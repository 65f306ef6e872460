/*
 * Flat record of one sale and its payment transaction: emission date as text, customer name and
 * numeric document, transaction, authorization and NSU codes, installments and a double amount.
 * The non-nullable strings are initialized with null!, so they hold null until filled.
 * InformacoesTitulosModel repeats these fields alongside title keys, with a DateTime emission
 * date.
 */
namespace MelveLin.DTO.Models.Financeiro;

public class ConsultaEqualsCoreModel
{
	public int NSR { get; set; }

	public string IdEstabelecimentoErp { get; set; } = null!;

	public string DataEmissao { get; set; } = null!;

	public string NumeroUnicoERP { get; set; } = null!;

	public int NumeroUnicoNegocio { get; set; }

	public string NomeCliente { get; set; } = null!;

	public long DocCliente { get; set; }

	public string? ObsVenda { get; set; }

	public string? InfAdVenda1 { get; set; }

	public string? InfAdVenda2 { get; set; }

	public string? Cancelamento { get; set; }

	public string IdTransacao { get; set; } = null!;

	public string Autorizacao { get; set; } = null!;

	public string NSU { get; set; } = null!;

	public string? TID { get; set; }

	public string? Documento { get; set; }

	public int Parcelas { get; set; }

	public string IdAdquirente { get; set; } = null!;

	public string? IdBandeira { get; set; }

	public string IdFormaPagamento { get; set; } = null!;

	public string? IdMeioCaptura { get; set; }
	
	public string? ObsTrans { get; set; }

	public string? InfAdPag1 { get; set; }

	public string? InfAdPag2 { get; set; }

	public double Valor { get; set; }
}
