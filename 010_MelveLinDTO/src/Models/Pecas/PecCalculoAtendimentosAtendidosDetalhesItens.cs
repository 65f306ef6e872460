/*
 * Holds the profitability, profitability percentage and total of a served order's items, all
 * starting at 0.
 */
namespace MelveLin.DTO.Models.Pecas;

public class PecCalculoAtendimentosAtendidosDetalhesItens
{
    #region Propriedades

    public double Rentabilidade { get; set; } = 0;
    public double RentabilidadePercentual { get; set; } = 0;
    public double Total { get; set; } = 0;
    #endregion
}
