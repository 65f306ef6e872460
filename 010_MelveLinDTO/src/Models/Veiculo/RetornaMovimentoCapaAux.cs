/*
 * Carries two decimal amounts, and either one may be null.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornaMovimentoCapaAux
    {
        public decimal? ValBaseIcmRetido { get; set; }
        public decimal? ValIcmsRetido { get; set; }
    }
}
