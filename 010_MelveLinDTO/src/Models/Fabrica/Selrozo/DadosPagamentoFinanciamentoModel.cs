/*
 * A financing payment row whose amounts are double, not decimal; nothing here checks QtdParcelas
 * against ValParcelas or ValPagamento.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo;

public class DadosPagamentoFinanciamentoModel
{
    public string NomeFinanceira { get; set; }
    public DateTime DataVencimento { get; set; }
    public double ValPagamento { get; set; }
    public double ValParcelas { get; set; }
    public int QtdParcelas { get; set; }
}
