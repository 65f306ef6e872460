/*
 * Holds data for checking an item deletion: an optional reason, the romaneio number, the quantity
 * and a nullable checked quantity.
 */
namespace MelveLin.DTO.Models.Pecas;

public class ValidacaoExcluirItemModel
{
    public Nullable<int> Motivo { get; set; }
    public long Romaneio { get; set; }
    public int Quantidade { get; set; }
    public Nullable<int> QuantidadeConferida { get; set; }
}
