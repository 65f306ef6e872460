/*
 * Holds the PCC parameters for the billing client: four S/N string flags, an S/N flag for public
 * agency, and the decimal PCC base. Each RegularExpression must match the whole string, so only
 * "S" or "N" pass. Null and empty strings also pass, because the attribute skips them.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class ParametrosPCCModel
{
    public int ClienteFaturamento { get; set; }
    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    public string CalculaPccPecas { get; set; }
    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    public string IncidePisSt { get; set; }
    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    public string IncideCofinsSt { get; set; }
    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    public string IncideCsll { get; set; }
    [RegularExpression("[NS]", ErrorMessage = "S -> Sim  N -> Não")]
    public string OrgaoPublico { get; set; }
    public decimal ValorBasePcc { get; set; }
}
