/*
 * Same shape as BaseCofinsExitRequest but for Pis: value, base and double percentage.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class BasePisExitRequest
    {
        public decimal? ValPis { get; set; }
        public decimal? BasePis { get; set; }
        public double? PctPis { get; set; }

    }
}
