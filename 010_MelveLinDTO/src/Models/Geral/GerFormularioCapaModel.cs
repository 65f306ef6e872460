/*
 * Carries a single Serie string and nothing more.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerFormularioCapaModel
    {
        public string Serie { get; set; }
    }
}
