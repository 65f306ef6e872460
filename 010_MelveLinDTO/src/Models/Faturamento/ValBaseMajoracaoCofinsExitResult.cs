/*
 * Returns only ValMajoracaoCofins, one of the three request fields.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ValBaseMajoracaoCofinsExitResult
    {
        public decimal? ValMajoracaoCofins { get; set; }
    }
}
