/*
 * Carries a single Usuario number, the only field in this request.
 */
namespace MelveLin.DTO.Models.Oficina;

public class SelRegistroTipoSeguroCobertura
{
    public int Usuario { get; set; }
}
