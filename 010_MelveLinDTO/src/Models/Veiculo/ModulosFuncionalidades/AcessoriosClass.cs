/*
 * Catalog entry with id, nome, categorio and a disponivelCatalogo flag. The property names keep
 * their declared lower-case spelling.
 */
namespace MelveLin.DTO.Models.Veiculo.ModulosFuncionalidades
{
    public class AcessoriosClass
    {
        public string categorio { get; set; }
        public bool disponivelCatalogo { get; set; }
        public int id { get; set; }
        public string nome { get; set; }
    }
}
