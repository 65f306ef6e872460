/*
 * Pairs a MaoDeObra code with a ModeloServico code for lookups.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class BuscaMaoDeObraModel
    {
        public string MaoDeObra { get; set; }
        public string ModeloServico { get; set; }
    }
}
