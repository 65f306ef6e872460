namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Returns only a RespostaResponse after vehicle data is saved.
/// </summary>
public class ManterDadosVeiculoResponse
{
    public RespostaResponse Resposta { get; set; }
}
