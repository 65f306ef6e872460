/*
 * Pairs an integer Id with a list of PecTagItemRevendaModel entries, and that list stays null
 * until it is set.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecTagItemEstoqueItemModel
    {
        public List<PecTagItemRevendaModel> TagsItemRevenda { get; set; }
        public int Id { get; set; }
    }
}
