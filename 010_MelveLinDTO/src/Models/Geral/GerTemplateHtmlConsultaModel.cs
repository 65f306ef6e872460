/*
 * Returns a template's id, description and HTML text for queries.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerTemplateHtmlConsultaModel
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public string Html { get; set; }
    }
}
