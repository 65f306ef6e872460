/*
 * Init-only record; Marca stays null unless an object initializer sets it.
 */
namespace MelveLin.DTO.Interfaces.Oficina;

public record LancamentoCdtInputsVisiveisResponse
{
    public string Marca { get; init; } = null!;

    public bool ExibeIndustrializacao { get; init; }
}
