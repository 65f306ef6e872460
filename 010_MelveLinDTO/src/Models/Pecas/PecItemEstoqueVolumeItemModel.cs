/*
 * Holds three nullable whole-number dimensions with integration identifiers and a one-character
 * flag; nothing here computes values.
 */
namespace MelveLin.DTO.Models.Pecas;

public class PecItemEstoqueVolumeItemModel
{
    public int IdItemIntegrado { get; set; }
    public int IdIntegracao { get; set; }
    public char IntegraEcommerce { get; set; }
    public int ItemEstoque { get; set; }
    public long? LarguraItem { get; set; }
    public long? AlturaItem { get; set; }
    public long? ComprimentoItem { get; set; }
}
