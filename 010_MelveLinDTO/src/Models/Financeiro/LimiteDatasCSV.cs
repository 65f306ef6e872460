/*
 * Holds non-nullable start and end dates that bound a range.
 */
namespace MelveLin.DTO.Models.Financeiro;

public class LimiteDatasCSV
{
	public DateTime DataInicial { get; set; }
	public DateTime DataFinal { get; set; }
}
