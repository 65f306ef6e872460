/*
 * Describes one report column: the data Field, its Header text and its Width.
 */
namespace MelveLin.DTO.Models.Geral.RelatoriosApollo
{
    public class FiltroRelatorioBaseModel
    {
        public string Field { get; set; }
        public string Header { get; set; }
        public float Width { get; set; }
    }
}
