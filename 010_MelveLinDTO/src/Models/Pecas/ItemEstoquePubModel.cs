/*
 * Holds a single nullable string, NomeItemEstoque, with no validation.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ItemEstoquePubModel
    {
        public string? NomeItemEstoque { get; set; }
    }
}
