/*
 * Adds string DataIni and DataFim plus an optional FTP value.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToySGMPModelREQ : JsonPadraoSGMP
    {
		public string DataIni { get; set; }
		public string DataFim { get; set; }
		public string? FTP { get; set; }
	}
}
