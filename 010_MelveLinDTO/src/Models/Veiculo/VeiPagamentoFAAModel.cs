/*
 * Full payment row plus payment type, remaining balance, condition description and the advance
 * data carried as an AdiantamentoResult.
 */
using MelveLin.DTO.Results.Veiculo;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiPagamentoFAAModel : VeiPagamentoModel
{
    public char? TipoPagto { get; set; }
    public decimal SaldoRestante { get; set; }
    public string DesCondicao { get; set; }
    public AdiantamentoResult DadosModalAdiantamentosRequest { get; set; }
}
