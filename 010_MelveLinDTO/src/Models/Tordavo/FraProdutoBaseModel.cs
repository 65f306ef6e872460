/*
 * Holds a single long IdFraProduto key for product records.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraProdutoBaseModel
    {
        public long IdFraProduto { get; set; }
    }
}
