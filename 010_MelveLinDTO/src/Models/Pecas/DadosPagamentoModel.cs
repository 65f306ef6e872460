/*
 * Holds three nullable payment figures: the financial-cost index and percentage as doubles, and
 * the amount as a decimal.
 */
namespace MelveLin.DTO.Models.Pecas;

public class DadosPagamentoModel
{
    public Nullable<double> IndiceCustoFinanceiro { get; set; }
    public Nullable<double> Percentual { get; set; }
    public Nullable<decimal> ValorPagamento { get; set; }
}
