/*
 * Result counterpart of AliquotaIpiExitRequest, carrying only ValIpi, which stays null when unset.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AliquotaIpiExitResult
    {
        public decimal? ValIpi { get; set; }
    }
}
