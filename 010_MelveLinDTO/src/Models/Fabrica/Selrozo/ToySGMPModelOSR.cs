/*
 * Same extra fields as ToySGMPModelNFP: string DataIni, DataFim and FTP.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToySGMPModelOSR : JsonPadraoSGMP
    {
		public string DataIni { get; set; }
		public string DataFim { get; set; }
		public string FTP { get; set; }
	}
}
