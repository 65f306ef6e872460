/*
 * Selection string with company, optional reseller and user.
 */
namespace MelveLin.DTO.Models.VEP;

public class SelRegistroEmpresaRevenda : SelRegistroBase
{
    public int Empresa { get; set; }
    public int? Revenda { get; set; }
    public int Usuario { get; set;}
}
