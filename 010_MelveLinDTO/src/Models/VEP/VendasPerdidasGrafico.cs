/*
 * One lost-sales chart slice: optional identifier, lost value, description, percentage and
 * optional reason.
 */
namespace MelveLin.DTO.Models.VEP;

public class VendasPerdidasGrafico
{
    public int? Identificacao { get; set; }
    public double ValorPerda { get; set; }
    public string DescricaoIdentificacao { get; set; }
    public double PercentualVendasPerdidas { get; set; }
    public string? DesMotivo { get; set; }
}
