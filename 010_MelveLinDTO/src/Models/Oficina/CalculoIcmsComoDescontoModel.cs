/*
 * Flat option carrier with no behaviour: only ICMSDesoneradoNovaFormula is boolean, and the rest
 * are strings or one int code.
 */
namespace MelveLin.DTO.Models.Oficina;

public class CalculoIcmsComoDescontoModel 
{
	public string ICMSComoDesconto { get; set; }
	public int ClienteEmissaoNfPecas { get; set; }
	public bool ICMSDesoneradoNovaFormula { get; set; }
	public string ComoCalcICMSComoDesc { get; set; }
	public string CodigoTransacao { get; set; }
}
