/*
 * Describes one colour legend entry by its numeric code, description and colour name.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class LegendaConsultaItensModel
    {
        public int CodigoCor { get; set; }
        public string DescricaoCor { get; set; }
        public string NomeCor { get; set; }
    }
}
