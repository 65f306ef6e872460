/*
 * Returns TipoServicoOs and SituacaoNf as optional strings, either of which may be null.
 */
namespace MelveLin.DTO.Models.Oficina;

public class TipoServicoOsPorEncerrarRetorno
{
    public string? TipoServicoOs { get; set; }
    public string? SituacaoNf { get; set; }
}
