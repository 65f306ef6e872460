/*
 * One lost-sales drill-down row per seller: total, percentage and seller name.
 */
namespace MelveLin.DTO.Models.VEP;


public class DetalhesVendasPerdidasMergulhoDois
{
    public double Total { get; set; }
    public double PercentualVendasPerdidas { get; set; }
    public string NomeVendedor { get; set; }
}
