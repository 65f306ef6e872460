/*
 * Carries the selected records as a single nullable string.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class SelRegistroConteudoRequest
{
    public string? Selecionados { get; set; }
}
