/*
 * Carries a date-type code with passed and total day counts as decimals, so fractional days are
 * possible.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class DiasDoPeriodoVendedorVepModel
    {
        public char TipoData { get; set; }
        public decimal DiasPassados { get; set; }
        public decimal TotalDias { get; set; }
    }
}
