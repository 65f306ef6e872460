/*
 * Pairs a condition description with a payment value stored as a double.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosPagamentoResumoModel
{
    public string DesCondicao { get; set; }
    public double ValPagamento { get; set; }
}
