/*
 * Holds a Total count for one Empresa and Revenda pair.
 */
namespace MelveLin.DTO.Models.SisLog
{
    public class SisLogQuantidadePorFilialModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Total { get; set; }
    }
}
