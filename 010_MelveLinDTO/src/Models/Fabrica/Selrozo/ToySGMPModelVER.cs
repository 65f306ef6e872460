/*
 * Adds only an optional FTP string to the base fields.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToySGMPModelVER : JsonPadraoSGMP
    {
		public string? FTP { get; set; }
	}
}
