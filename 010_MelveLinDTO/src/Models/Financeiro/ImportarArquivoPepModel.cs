/*
 * Carries a file as a string, with its name and the Empresa, Revenda and Usuario codes.
 */
namespace MelveLin.DTO.Models.Financeiro;

public class ImportarArquivoPepModel
{
	public int Empresa { get; set; }
	public int Revenda { get; set; }
	public int Usuario { get; set; }
	public string? NomeArquivo { get; set; }
	public string? Arquivo { get; set; }
}
