/*
 * Wraps a list of Locacao requests; the list itself may be null.
 */
namespace MelveLin.DTO.Requests.Pecas;

public class PecItemRevendaLocacoesRequest
{
    public List<PecItemRevendaLocacaoRequest>? Locacoes { get; set; }
}
