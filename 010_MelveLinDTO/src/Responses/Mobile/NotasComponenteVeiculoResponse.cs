namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Describes one component rating with a string code and a description.
/// </summary>
public class NotasComponenteVeiculoResponse
{
    public string DescricaoNotaComponenteVeiculo { get; set; }
    public string CodigoNotaComponenteVeiculo { get; set; }
}
