/*
 * One payment entry in which NumeroPagamento is a string, the amount is a double and the due date
 * is non-nullable.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosPagamentoModel
{
    public string NumeroPagamento { get; set; }
    public string DescPagamento { get; set; }
    public string Identificacao { get; set; }
    public double ValorPagamento { get; set; }
    public DateTime DataVencimento { get; set; }
}
