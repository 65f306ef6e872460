/*
 * Carries the transaction type and adjustment-reversal flag in, and returns the complementary-note
 * log text, its color and a tab flag.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AjusteEstornoClickResult
    {
        public string LogNfComplementarText { get; set; }
        public string LogNfComplementarColor { get; set; }
        public bool AbaNfComplementar { get; set; }
    }

    public class AjusteEstornoClickRequest
    {
        public string TipoTransacao { get; set; }
        public char? NfAjusteEstorno { get; set; }
    }
}
