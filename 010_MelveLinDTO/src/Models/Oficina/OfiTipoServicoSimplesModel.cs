/*
 * Short service-type view. The two nullable strings start null despite their null! initializers.
 */
namespace MelveLin.DTO.Models.Oficina;

public class OfiTipoServicoSimplesModel
{
    public string CodigoTipoServico { get; set; } = null!;
    public string DescricaoTipoServico { get; set; } = null!;
    public string? TipoServicoOs { get; set; } = null!;
    public string? Valorizacao { get; set; } = null!;
}
