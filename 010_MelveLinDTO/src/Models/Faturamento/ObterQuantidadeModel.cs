/*
 * Wraps one nullable quantity.
 */
namespace MelveLin.DTO.Models.Faturamento
{
	public class ObterQuantidadeModel
	{
		public double? Quantidade { get; set; }
	}
}
