/*
 * Same shape as FatCofinsAliqModel: a decimal Cst, decimal VBc and VPis starting at zero, and a
 * double PPis, so mixing PPis with the decimals needs a cast.
 */
using MelveLin.DTO.Attributes;

namespace MelveLin.DTO.Models.Faturamento.NFE.IMPOSTO.PIS
{
    public class FatPisAliqModel
    {
        public decimal Cst { get; set; } = 0.00m;
        public decimal VBc { get; set; } = 0.00m;
        public double PPis { get; set; } = 0.00;
        public decimal VPis { get; set; } = 0.00m;
    }
}
