/*
 * Pairs two integer values, Empresa and Revenda, in one plain settable data holder.
 */
namespace MelveLin.DTO.Models.Ecommerce;

public class EmpresaRevenda
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
}
