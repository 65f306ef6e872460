/*
 * Holds three start and end pairs of optional times; any bound can be null, and nothing here
 * checks that a start comes before its end.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class CarregarAgendasIntervaloModel
    {
        public DateTime? Intervalo1Ini { get; set; }
        public DateTime? Intervalo1Fim { get; set; }
        public DateTime? Intervalo2Ini { get; set; }
        public DateTime? Intervalo2Fim { get; set; }
        public DateTime? Intervalo3Ini { get; set; }
        public DateTime? Intervalo3Fim { get; set; }
    }
}
