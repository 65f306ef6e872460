/*
 * Holds one CSS text, linked to an HTML template through IdHtml.
 */
namespace MelveLin.DTO.Models.Geral
{
	public class GerTemplateCssModel
	{
		public int Id { get; set; }
		public int IdHtml { get; set; }		
		public string Css { get; set; }

	}
}
