/*
 * Describes one SubCategoria with its description and Empresa. Inativo is stored as a string, not
 * a bool.
 */
namespace MelveLin.DTO.Models
{
    public class PecSubCategoriaModel
    {
        public string SubCategoria { get; set; }
        public string DesSubCategoria { get; set; }
        public string Inativo { get; set; }
        public int Empresa { get; set; }
    }
}
