/*
 * Holds an HTML template's id and its markup text.
 */
namespace MelveLin.DTO.Models.Geral
{
	public class GerTemplateHtmlModel
	{
		public int Id { get; set; }
		public string Html { get; set; }

	}
}
