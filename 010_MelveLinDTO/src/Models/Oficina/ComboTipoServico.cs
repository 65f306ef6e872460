/*
 * Pairs a service-type code with its description; both are optional strings.
 */
namespace MelveLin.DTO.Models.Oficina;

public class ComboTipoServico
{
    public string? TipoServico { get; set; }
    public string? DesTipoServico { get; set; }
}
