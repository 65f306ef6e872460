/*
 * Bundles a ProcessarRequest, its configuration, an optional card item and layout, and payment
 * figures (number, date, paid and discount amounts) into one parameter object.
 */
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.DTO.Models.Financeiro;

public class FinTitModel
{
	public int OpMutuo { get; set; }
	public ProcessarRequest Request { get; set; }
	public ProcessarConfiguracao Config { get; set; }
	public int RevPagamento { get; set; }
	public int Operacao { get; set; }
	public int VRevendaIntegracao { get; set; }
	public long VRefCruzada { get; set; }
	public int NroPagamento { get; set; }
	public DateTime DtPagamento { get; set; }
	public decimal DLcValPagto { get; set; }
	public decimal DLcValDesconto { get; set; }
	public CartoesCreditoModel? Item { get; set; }
	public FinLayoutCartaoModel? Param { get; set; }

}
