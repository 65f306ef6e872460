/*
 * Returns only ImpostoImportacao, matching the request field of the same name.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ImpostoImportacaoExitResult
    {
        public decimal? ImpostoImportacao { get; set; }
    }
}
