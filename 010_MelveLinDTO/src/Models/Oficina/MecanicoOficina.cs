/*
 * Holds only a mechanic's workshop section.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class MecanicoOficina
    {
        public int SecaoOficina { get; set; }
    }
}
