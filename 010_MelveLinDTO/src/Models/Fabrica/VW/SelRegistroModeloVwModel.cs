/*
 * Holds one string, Selecionados, which nothing here parses or splits.
 */
namespace MelveLin.DTO.Models.Fabrica.VW;

public class SelRegistroModeloVwModel
{
    public string Selecionados { get; set; }
}
