/*
 * Adds a Nome string and an integer Id on top of the memberless PecTagItemEstoqueBaseModel.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecTagItemEstoqueModel : PecTagItemEstoqueBaseModel
    {
        public string Nome { get; set; }
        public int Id { get; set; }
    }
}
