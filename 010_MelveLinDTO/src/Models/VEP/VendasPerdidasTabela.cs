/*
 * Monthly lost-sales rows, list created empty, with lost and invoiced totals.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP;

public class VendasPerdidasTabela
{
    public List<VendasPerdidasMensalModel> VendasPerdidas { get; set; } = new();
    public double TotalVendaPerdida { get; set; }
    public double TotalFaturado { get; set; }
}
