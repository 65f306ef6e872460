/*
 * Holds only a client name.
 */
namespace MelveLin.DTO.Results.Oficina;

public class AutoShopOfiFichaSeguimentol
{
    public string ClienteNome { get; set; }
}
