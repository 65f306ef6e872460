/*
 * Decimal accumulators for the ICMS-as-discount step that start at 0m; NroLctoItemMaiorValor is an
 * int that reads 0 until assigned.
 */
namespace MelveLin.DTO.Models.Oficina;

public class ValoresIcmsComoDescontoModel 
{
	public decimal BaseICMSComoDesconto { get; set; }
	public decimal AliqICMS { get; set; }
	public decimal PerDescontoPeca { get; set; }
	public int NroLctoItemMaiorValor { get; set; }
	public decimal TotalItens { get; set; }
	public decimal TotalDescontos { get; set; }
	public decimal TotalValICMSComoDesconto { get; set; }
}
