/*
 * Pairs an integer lot number with a description text.
 */
namespace MelveLin.DTO.Models.Pecas;

public class PecLotesEconomicoDropDownModel
{
    public int Lote { get; set; }

    public string Descricao { get; set; }
}
