/*
 * Wraps a nullable list of summarized stock item rows; a null list is distinct from an empty one.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemEstoqueCsvModel
    {
        public List<PecItemEstoqueResumidoModel>? LstResultItemEstoque { get; set; }
    }
}
