/*
 * Same three fields as BaseCofinsExitRequest: ValCofins, BaseCofins and the double PctCofins.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PctCofinsExitRequest
    {

        public decimal? ValCofins { get; set; }
        public decimal? BaseCofins { get; set; }
        public double? PctCofins { get; set; }

    }
}
