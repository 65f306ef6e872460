/*
 * Empresa, Revenda and an optional date window for an FTP send.
 */
namespace MelveLin.DTO.Models.Financeiro;

public class EnviaFtpEqualsModel
{
	public int Empresa { get; set; }
	public int Revenda { get; set; }
	public DateTime? DtaInicial { get; set; }
	public DateTime? DtaFinal { get; set; }
}
