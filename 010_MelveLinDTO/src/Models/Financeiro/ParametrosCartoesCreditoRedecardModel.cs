/*
 * Groups one card credit row: establishment, NSU and RV codes, an import marker, credit, discount
 * and net amounts, credit and emission dates, and the bank code and name.
 */
namespace MelveLin.DTO.Models.Financeiro;

public class ParametrosCartoesCreditoRedecardModel
{
	public string Estabelecimento { get; set; } = null!;
	public string NSU { get; set; } = null!;
	public string RV { get; set; } = null!;
	public string Importa { get; set; } = null!;
	public decimal ValCredito { get; set; }
	public decimal ValDesconto { get; set; }
	public decimal ValLiquido { get; set; }
	public DateTime DataCredito { get; set; }
	public DateTime DataEmissao { get; set; }
	public string Banco { get; set; } = null!;
	public string NomeBanco { get; set; } = null!;
}
