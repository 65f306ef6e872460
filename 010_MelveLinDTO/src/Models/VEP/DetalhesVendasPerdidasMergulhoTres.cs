/*
 * One lost-sales drill-down row per period: total, percentage and a long period value.
 */
namespace MelveLin.DTO.Models.VEP;

public class DetalhesVendasPerdidasMergulhoTres
{
    public double Total { get; set; }
    public double PercentualVendasPerdidas { get; set; }
    public long Periodo { get; set; }
}
