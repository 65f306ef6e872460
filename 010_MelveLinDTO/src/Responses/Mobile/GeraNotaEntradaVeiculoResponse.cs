namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Returns only a RespostaResponse after a vehicle entry note is generated.
/// </summary>
public class GeraNotaEntradaVeiculoResponse
{
    public RespostaResponse Resposta { get; set; }
}
