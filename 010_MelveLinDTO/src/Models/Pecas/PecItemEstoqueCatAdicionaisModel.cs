/*
 * Links a company's stock item to one additional category.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemEstoqueCatAdicionaisModel
    {
        public int IdCategoria { get; set; }
        public int Empresa { get; set; }
        public int ItemEstoque { get; set; }
        public string Id { get; set; }
    }
}
