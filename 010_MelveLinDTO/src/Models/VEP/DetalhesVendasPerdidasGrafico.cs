/*
 * Lost-sales detail rows paired with a total held as a double.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP;

public class DetalhesVendasPerdidasGrafico
{
    public List<RelatorioVendasPerdidas> Detalhes { get; set; }
    public double Total { get; set; }
}
