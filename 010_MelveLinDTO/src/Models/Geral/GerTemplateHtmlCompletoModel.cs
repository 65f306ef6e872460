/*
 * Extends the HTML template model with a list of CSS texts.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral
{
	public class GerTemplateHtmlCompletoModel : GerTemplateHtmlModel
	{
		public List<string> Css { get; set; }
	}
}
