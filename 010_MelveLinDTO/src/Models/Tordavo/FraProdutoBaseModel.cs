namespace MelveLin.DTO.Models.Tordavo
{
    public class FraProdutoBaseModel
    {
        public int IdFraProduto { get; set; }
    }
}
