/*
 * Company and revenda codes plus the selected entries, held as a single Selecionados string rather
 * than a list.
 */
#nullable disable
namespace MelveLin.DTO.Models.Pecas;

public class SelRegistroLotesEconomicosModel
{
    public int Empresa { get; set; }

    public int Revenda { get; set; }

    public string Selecionados { get; set; }
}
