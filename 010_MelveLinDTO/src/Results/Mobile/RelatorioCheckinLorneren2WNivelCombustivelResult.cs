/*
 * Carries one string for each fuel-level mark: Vazio, 14, 12, 34 and Cheio.
 */
namespace MelveLin.DTO.Results.Mobile
{
    public class RelatorioCheckinLorneren2WNivelCombustivelResult
    {
        public string NivelCombustivelVazio { get; set; }

        public string NivelCombustivel14 { get; set; }

        public string NivelCombustivel12 { get; set; }

        public string NivelCombustivel34 { get; set; }

        public string NivelCombustivelCheio { get; set; }
    }
}
