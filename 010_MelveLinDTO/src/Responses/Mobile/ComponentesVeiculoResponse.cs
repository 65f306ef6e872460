/*
 * Describes one vehicle component as a string code and a description.
 */
namespace MelveLin.DTO.Responses.Mobile;

public class ComponentesVeiculoResponse
{
    public string DescricaoComponenteVeiculo { get; set; }
    public string CodigoComponenteVeiculo { get; set; }
}
