namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Returns a RespostaResponse and the saved evaluation code as a string.
/// </summary>
public class ManterAvaliacaoSeminovoResponse
{
    public RespostaResponse Resposta { get; set; }
    public string CodigoAvaliacaoSeminovo { get; set; }
}
