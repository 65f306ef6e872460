/*
 * Wraps a single integer count, TotalDias, which defaults to 0.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class TotalDiaUteis
    {
        public int TotalDias { get; set; }
    }
}
