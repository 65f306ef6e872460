/*
 * Carries ValCofins, BaseCofins and PctCofins; the percentage is a double and both amounts are
 * decimal.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class BaseCofinsExitRequest
    {

        public decimal? ValCofins { get; set; }

        public decimal? BaseCofins { get; set; }
        public double? PctCofins { get; set; }

    }
}
