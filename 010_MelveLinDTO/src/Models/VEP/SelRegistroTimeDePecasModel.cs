/*
 * Selection string scoped to one company for the parts team.
 */
namespace MelveLin.DTO.Models.VEP;

public class SelRegistroTimeDePecasModel : SelRegistroBase
{
    public int Empresa { get; set; }
}
