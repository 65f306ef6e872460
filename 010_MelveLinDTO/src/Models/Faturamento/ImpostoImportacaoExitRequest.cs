
/*
 * Carries the non-nullable item total and the nullable ImpostoImportacao amount, both decimal.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ImpostoImportacaoExitRequest
    {
        public decimal ValTotalNotaItem { get; set; }
        public decimal? ImpostoImportacao { get; set; }
    }
}
