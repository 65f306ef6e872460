/*
 * Pairs a TipoSeguro and a Usuario with a required permission char and a login name.
 */
namespace MelveLin.DTO.Models.Oficina;

public class SeguroUsuarioLogin
{
    public int TipoSeguro { get; set; }
    public int Usuario { get; set; }
    public char PermissaoManutencao { get; set; }
    public string Login { get; set; } = null!;
}
