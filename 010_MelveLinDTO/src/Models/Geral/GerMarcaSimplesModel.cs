/*
 * Reduced brand view with just a Marca code and a Nome, both strings.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerMarcaSimplesModel
    {
        public string Marca { get; set; }
        public string Nome { get; set; }
    }
}
