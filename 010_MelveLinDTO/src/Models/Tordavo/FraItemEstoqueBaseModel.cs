/*
 * Holds a single long IdFraItemEstoque key and nothing else.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraItemEstoqueBaseModel
    {
        public long IdFraItemEstoque { get; set; }
    }
}
