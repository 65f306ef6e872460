namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Describes one vehicle family; CodigoBandeira links it to a brand code.
/// </summary>
public class FamiliasVeiculoResponse
{
    public string CodigoFamiliaVeiculo { get; set; }
    public string DescricaoFamiliaVeiculo { get; set; }
    public string CodigoBandeira { get; set; }
}
