/*
 * Carries Empresa and Revenda as plain ints, which are always present and default to 0.
 * IndicadorPresenca and Fornecedor may each be null.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class IndicadorPresencaClickRecebimentoVeiculosRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? IndicadorPresenca { get; set; }
        public int? Fornecedor { get; set; }
    }
}
