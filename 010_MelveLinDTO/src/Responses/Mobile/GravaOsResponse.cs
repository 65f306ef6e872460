namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Returns a RespostaResponse and the service order number that was saved.
/// </summary>
public class GravaOsResponse
{
    public RespostaResponse Resposta { get; set; }
    public int NroOs { get; set; }
}
