/*
 * Extends the shared approval request with one optional financing approval character.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class AlteraFinanciamentoRequest : AprovarRejeitarTodosPagamentoRequest
{
    public char? AprFinanciamento { get; set; }
}
