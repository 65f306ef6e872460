/*
 * Groups four non-nullable prices; each is 0m until set, never null.
 */
namespace MelveLin.DTO.Models.Pecas;

public class PrecoPecaModel
{
    public decimal PrecoPublicoAtual { get; set; }
    public decimal PrecoAlternativo { get; set; }
    public decimal PrecoGarantia { get; set; }
    public decimal PrecoMarkup { get; set; }
}
