/*
 * Holds the withheld ICMS base and withheld ICMS amount from an entry invoice.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class DadosIcmsSubstNotaEntradaModel
    {
        public decimal? ValBaseIcmsRetido { get; set; }
        public decimal? ValIcmsRetido { get; set; }
    }
}
