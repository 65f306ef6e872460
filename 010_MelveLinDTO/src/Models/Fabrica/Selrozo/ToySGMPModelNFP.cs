/*
 * Adds DataIni and DataFim strings and a non-nullable FTP string.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToySGMPModelNFP : JsonPadraoSGMP
    {
		public string DataIni { get; set; }
		public string DataFim { get; set; }
		public string FTP { get; set; }
	}
}
