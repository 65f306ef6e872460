using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

/// <summary>
/// Describes one vehicle part with code and description and its regions, which start null.
/// </summary>
public class PartesVeiculoResponse
{
    public int CodigoParteVeiculo { get; set; }
    public string DescricaoParteVeiculo { get; set; }
    public List<RegiaoResponse> Regioes { get; set; }
}
