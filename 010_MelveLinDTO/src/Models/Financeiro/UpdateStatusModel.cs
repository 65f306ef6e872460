/*
 * Carries a status text with the paid and discount amounts.
 */
namespace MelveLin.DTO.Models.Financeiro;

public class UpdateStatusModel
{
	public string SLcStatus { get; set; } = null!;
	public decimal DLcValPagto { get; set; }
	public decimal DLcValDesconto { get; set; }
}
