/*
 * Carries the Empresa, Revenda and Usuario integers, with no validation attributes.
 */
namespace MelveLin.DTO.Requests.CRM;

public class AgendasBloqueadasUsuarioRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Usuario { get; set; }
}
