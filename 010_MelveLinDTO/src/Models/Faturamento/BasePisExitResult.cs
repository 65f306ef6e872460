/*
 * Returns just ValPis, which stays null rather than zero when unset.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class BasePisExitResult
    {
        public decimal? ValPis { get; set; }
    }
}
