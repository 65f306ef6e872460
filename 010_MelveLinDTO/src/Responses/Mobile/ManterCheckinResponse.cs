namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Returns the check-in code that was saved and a RespostaResponse.
/// </summary>
public class ManterCheckinResponse
{
    public int CodigoCheckin { get; set; }
    public RespostaResponse Resposta { get; set; }
}
