/*
 * Returns only ValPis, the same shape as BasePisExitResult.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PctPisExitResult
    {
        public decimal? ValPis { get; set; }
    }
}
