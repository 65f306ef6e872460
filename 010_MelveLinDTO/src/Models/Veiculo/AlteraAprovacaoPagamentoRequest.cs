/*
 * Extends the shared approval request with a single payment number and an optional new situation.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class AlteraAprovacaoPagamentoRequest: AprovarRejeitarTodosPagamentoRequest
{
    public int NumeroPagamento { get; set; } = 0;
    public char? Situacao { get; set; }
}
