/*
 * Same fields as BasePisExitRequest: ValPis, BasePis and the double PctPis.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PctPisExitRequest
    {

        public decimal? ValPis { get; set; }
        public decimal? BasePis { get; set; }
        public double? PctPis { get; set; }

    }
}
