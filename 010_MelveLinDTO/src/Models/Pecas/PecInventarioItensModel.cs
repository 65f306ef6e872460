/*
 * Holds the parameters of the parts inventory report, beside an empty PecInventarioItensBaseModel
 * with no members.
 */
namespace MelveLin.DTO.Models.Pecas;

public class PecInventarioItensBaseModel { }

public class ParametroRelatorioItens
{
	/// <summary>
	/// Non-nullable, so it reads DateTime.MinValue when never set, while DataSaldoInicial stays
	/// null.
	/// </summary>
	public DateTime DataInventario { get; set; }
	public bool InvDataPassada { get; set; }
	public DateTime? DataSaldoInicial { get; set; }
	public string CodTributa { get; set; } = null!;
	public string ClassFiscaisPecas { get; set; } = null!;
	public string IntervaloPItem { get; set; } = null!;
	public string IntervaloUItem { get; set; } = null!;
	public int SomenteEmpresaLogado { get; set; }
	public string SelecionarGrupo { get; set; } = null!;
	public int CodigoTributacaoEs { get; set; }

	public bool SubtrairQtdeOrcada { get; set; }
	public bool ImprimeValAcumulados { get; set; }
	public string SelecionarRevenda { get; set; } = null!;
	/// <summary>
	/// ModeloP7, Modelo7 and ImpDefinitiva are independent flags; nothing here stops more than one
	/// from being true.
	/// </summary>
	public bool ModeloP7 { get; set; }
	public bool Modelo7 { get; set; }
	public bool ImpDefinitiva { get; set; }
	public bool ImprimeTerceiros { get; set; }
	public bool AcumulaPertenceTerceiros { get; set; }
	public bool ImprimeFulfillment { get; set; }
	public bool AcumulaFulfillment { get; set; }
	public bool ConsideraTransfTerceiros { get; set; }
	public bool QuebrarRevenda { get; set; }
	public bool UtilizaCustoReposicao { get; set; }
	public string NomeArquivoTexto { get; set; } = null!;
}
