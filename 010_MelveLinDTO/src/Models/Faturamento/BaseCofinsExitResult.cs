/*
 * Returns only ValCofins, the one request field that comes back.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class BaseCofinsExitResult
    {
        public decimal? ValCofins { get; set; }
    }
}
