/*
 * Extends VeiCorModel with model year, manufacture year, public price and a paint type for the
 * record sheet.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class VeiCorFichaEvtanixDrabetixModel : VeiCorModel
{
    public int AnoModelo { get; set; }
    public int AnoFabricacao { get; set; }
    public decimal? PrecoPublico { get; set; }
    public string TipoPinturaFichaEvtanix { get; set; }
}
