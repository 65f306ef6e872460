/*
 * Carries AliqMajoracaoCofins as a double, alongside the decimal ValBaseMajoracaoCofins and
 * ValMajoracaoCofins.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ValBaseMajoracaoCofinsExitRequest
    {

        public double? AliqMajoracaoCofins { get; set; }

        public decimal? ValBaseMajoracaoCofins { get; set; }
        public decimal? ValMajoracaoCofins { get; set; }

    }
}
