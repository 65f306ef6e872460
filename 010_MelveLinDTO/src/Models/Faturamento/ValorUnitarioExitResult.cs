/*
 * Returns ImpostoImportacao, ValIpi and ValBaseIpi, the three nullable amounts that the request
 * also carries.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ValorUnitarioExitResult
    {
        public decimal? ImpostoImportacao { get; set; }
        public decimal? ValIpi { get; set; }

        public decimal? ValBaseIpi { get; set; }

    }
}
