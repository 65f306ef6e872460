/*
 * Holds two boolean flags and optional transaction, payment, NSU and card authorization strings,
 * all null until assigned.
 */
namespace MelveLin.DTO.Models.Financeiro;

public class ParametrosDtef
{
	public bool BoLcNSULoja { get; set; }

	public bool BoLcNSURede { get; set; }

	public string? SLcTransactionID { get; set; }

	public string? SLcPaymentID { get; set; }

	public string? SLcNSULoja { get; set; }

	public string? SLcNSURede { get; set; }

	public string? SLcNumeroAutorizacaoCartao { get; set; }
}
