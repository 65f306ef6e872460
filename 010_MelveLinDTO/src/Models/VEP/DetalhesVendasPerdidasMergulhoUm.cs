/*
 * One lost-sales drill-down row per department: total, department name and percentage.
 */
namespace MelveLin.DTO.Models.VEP;

public class DetalhesVendasPerdidasMergulhoUm
{   
    public double Total { get; set; }
    public string NomeDepartamento { get; set; }
    public double PercentualVendasPerdidas { get; set; }
    
}
