namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Returns a RespostaResponse and the long code of the evaluation request.
/// </summary>
public class ManterPedidoAvaliacaoSeminovoResponse
{
    public RespostaResponse Resposta { get; set; }
    public long CodigoPedidoAvaliacao { get; set; }
}
