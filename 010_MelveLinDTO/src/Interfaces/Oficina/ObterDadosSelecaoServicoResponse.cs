/*
 * Init-only record; Chassi stays null unless set, and AnoModelo defaults to zero.
 */
namespace MelveLin.DTO.Interfaces.Oficina;

public record ObterDadosSelecaoServicoResponse
{
    public string Chassi { get; init; } = null!;

    public int AnoModelo { get; init; }
}
