/*
 * Pairs a CategoriaOs code, held as a string, with its description.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatComissaoMecanicoCategoriaOsModel
    {
        public string CategoriaOs { get; set; }
        public string DesCategoria { get; set; }
    }
}
