namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Returns the check-in code, a long agenda code and a RespostaResponse.
/// </summary>
public class ManterCheckinVWResponse
{
    public int CodigoCheckin { get; set; }
    public RespostaResponse Resposta { get; set; }
    public long CodigoAgenda { get; set; }
}
