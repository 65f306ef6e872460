namespace MelveLin.DTO.Models.Pecas
{
    public class PecTagItemEstoqueItemModel
    {
        public List<string> TagsItemRevenda { get; set; }
        public int Id { get; set; }
    }
}
