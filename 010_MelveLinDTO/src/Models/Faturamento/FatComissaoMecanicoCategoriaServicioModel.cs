/*
 * Pairs a CategoriaServico code, held as a string, with its description.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatComissaoMecanicoCategoriaServicioModel
    {
        public string CategoriaServico { get; set; }
        public string DesCategoria { get; set; }
    }
}
