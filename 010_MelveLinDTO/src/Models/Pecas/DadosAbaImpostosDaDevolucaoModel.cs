/*
 * Bundles a PecPecaBalcaoModel list with a hint text and a tab-visibility flag.
 */
namespace MelveLin.DTO.Models.Pecas;

public class DadosAbaImpostosDaDevolucaoModel
{
    public List<PecPecaBalcaoModel> Lista { get; set; }
    public string Hint { get; set; }
    public bool AbaVisivel { get; set; }
}
