/*
 * Pairs a no-damage indicator, held as a string, with the evidence text.
 */
namespace MelveLin.DTO.Results.Mobile
{
    public class RelatorioCheckinLorneren2WEvidenciaResult
    {
        public string NaoPossuiAvaria { get; set; }

        public string Evidencia { get; set; }
    }
}
