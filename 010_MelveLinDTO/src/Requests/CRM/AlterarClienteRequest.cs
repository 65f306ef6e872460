/*
 * Holds five integer keys with no validation, so any unset key stays 0.
 */
namespace MelveLin.DTO.Requests.CRM;

public class AlterarClienteRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Contato { get; set; }
    public int Usuario { get; set; }
    public int Cliente { get; set; }
}
