/*
 * Holds an FTP user, host and port, starting from built-in defaults that callers may overwrite.
 */
namespace MelveLin.DTO.Models.Financeiro;

public class DadosFTPEquals
{
	public string? UsuarioEquals { get; set; } = "melvelin";
	public string? HostEquals { get; set; } = "ftp02.main.sao.equals.com.br";
	public int PortaEquals { get; set; } = 20220;
}
