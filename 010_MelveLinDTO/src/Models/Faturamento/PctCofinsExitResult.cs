/*
 * Returns only ValCofins, the same shape as BaseCofinsExitResult.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PctCofinsExitResult
    {
        public decimal? ValCofins { get; set; }
    }
}
