/*
 * Pairs a Revenda number with a CentroCusto number, both plain integers.
 */
namespace MelveLin.DTO.Models.Contabilidade
{
    public class RateioRevendaCusto
    {
        public int Revenda { get; set; }
        public int CentroCusto { get; set; }
    }
}
