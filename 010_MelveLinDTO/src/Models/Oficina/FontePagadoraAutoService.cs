/*
 * Four optional integers, each null when not supplied, with no validation applied.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class FontePagadoraAutoService
    {
        public int? FontePagadoraExt { get; set; }
        public int? FontePagadoraRev { get; set; }
        public int? FontePagadoraInt { get; set; }
        public int? FontePagadoraGar { get; set; }
    }
}
