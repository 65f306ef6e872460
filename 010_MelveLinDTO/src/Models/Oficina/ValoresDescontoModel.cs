/*
 * Discount percentages and amounts as Peca and MO pairs; only PerDescontoCliente is nullable, so
 * it alone can show that no value was given.
 */
namespace MelveLin.DTO.Models.Oficina;

public class ValoresDescontoModel 
{
	public decimal PerDescontoPeca { get; set; }
	public decimal PerDescontoMO { get; set; }
	public decimal VlrDescontoPeca { get; set; }
	public decimal VlrDescontoMO { get; set; }
	public decimal? PerDescontoCliente { get; set; }
}
