/*
 * Holds three color and font-style strings, and each one is null until assigned.
 */
namespace MelveLin.DTO.Models.Oficina;

public class CoresSolicitacaoResponse
{
    public string BrushColor { get; set; } = null!;
    public string FontColor { get; set; } = null!;
    public string FontStyle { get; set; } = null!;
}
