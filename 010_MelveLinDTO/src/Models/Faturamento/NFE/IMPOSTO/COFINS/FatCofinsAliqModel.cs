/*
 * Holds one set of COFINS values, each starting at zero.
 */
using MelveLin.DTO.Attributes;

namespace MelveLin.DTO.Models.Faturamento.NFE.IMPOSTO.COFINS
{
    public class FatCofinsAliqModel
    {
        public decimal Cst { get; set; } = 0.00m;
        public decimal VBc { get; set; } = 0.00m;
        /// <summary>
        /// PCofins is a double while VBc and VCofins are decimals, and C# has no implicit
        /// conversion between double and decimal, so mixing them needs an explicit cast. Cst is a
        /// decimal here, not an int as in FatIcmsModel.
        /// </summary>
        public double PCofins { get; set; } = 0.00;
        public decimal VCofins { get; set; } = 0.00m;
    }
}
