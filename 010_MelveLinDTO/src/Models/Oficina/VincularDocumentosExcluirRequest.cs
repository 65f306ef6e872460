/*
 * A request to delete a linked document, identified by Empresa, Revenda and Contato plus the file
 * name and path.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class VincularDocumentosExcluirRequest
	{
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public int Contato { get; set; }
		public string? NomeArquivo { get; set; }
		public string? CaminhoArquivo { get; set; }
	}
}
