/*
 * Options for the vehicle report: transaction, situation and category selections as strings,
 * vehicle type and selection mode as ints, and flags choosing what else gets printed, such as
 * entry note, entry date, payable situation, identification and third-party vehicles.
 */
namespace MelveLin.DTO.Models.Pecas;

public class ParametroRelatorioVeiculo
{
	public bool ImprimirVeiculos { get; set; }
	public string SelecionaTipoTransacao { get; set; } = null!;
	public string TransacaoPoderTerceiros { get; set; } = null!;
	public string TransacaoTerceiros { get; set; } = null!;
	public string Situacoes { get; set; } = null!;
	public string CategoriaVeiculo { get; set; } = null!;
	public int TipoVeiculo { get; set; }
	public int SelecionarPor { get; set; }
	public bool ImprimirNotaEntrada { get; set; }
	public bool ImprimirDataEntrada { get; set; }
	public bool ImprimirSituacaoPagar { get; set; }
	public bool ImprimirIdentificacao { get; set; }
	public bool ImprimeTerceirosVeiculo { get; set; }
}
