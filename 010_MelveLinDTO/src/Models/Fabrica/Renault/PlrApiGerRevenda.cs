/*
 * Groups integer Empresa, Revenda and Cliente values in one object.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault;

public class PlrApiGerRevenda
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Cliente { get; set; }
}
