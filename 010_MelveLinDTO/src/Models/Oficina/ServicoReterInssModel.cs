/*
 * Adds a nullable ReterInss flag to the full work-order service entry.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ServicoReterInssModel : OfiServicoOSModel
    {
        public char? ReterInss { get; set; }
    }
}
