/*
 * Adds the nullable executing section to the mechanic-entry key.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMecanicoServicoOsModel : OfiMecanicoServicoOsBaseModel
    {
        public int? ExecutadoSecao { get; set; }
    }
}
