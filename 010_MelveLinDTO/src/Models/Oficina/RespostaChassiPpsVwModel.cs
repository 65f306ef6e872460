/*
 * Carries a single Message string, which is null until set.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RespostaChassiPpsVwModel
    {
        public string Message { get; set; }
    }
}
