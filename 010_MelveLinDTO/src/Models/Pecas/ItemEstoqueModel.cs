/*
 * Wraps one nullable stock item code, which is null when no item is given.
 */
namespace MelveLin.DTO.Models.Pecas;

public class ItemEstoqueModel
{
    public Nullable<int> ItemEstoque { get; set; }
}
