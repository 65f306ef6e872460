/*
 * Carries three identifiers, Empresa and Revenda as int and Contato as long, with no validation
 * attributes.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class GravarMenuSintomasRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
}
