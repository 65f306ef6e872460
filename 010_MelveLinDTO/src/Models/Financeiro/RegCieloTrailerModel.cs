/*
 * Holds the trailer record, with the counts as decimal and the net sum beside its separate sign
 * string.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class RegCieloTrailerModel
    {
        public int Reg { get; set; }
        public decimal TotReg { get; set; }
        public string SinalVlrLiquidoCvs { get; set; }
        public decimal VlrLiquidoCvs { get; set; }
        public decimal QtdTotCvs { get; set; }
        public string UsoCielo { get; set; }
    }
}
