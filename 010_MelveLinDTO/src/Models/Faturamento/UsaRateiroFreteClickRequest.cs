/*
 * Sends the rateio checkbox state and NfSemrateio, and receives NotaOrdem and NfSemrateio as
 * nullable flag characters.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class UsaRateiroFreteClickRequest
    {
        public char? ChkUsaRateioFreteChecked { get; set; }
        public char? NfSemrateio { get; set; }
    }

    public class UsaRateiroFreteClickResult
    {
        public char? NotaOrdem { get; set; }
        public char? NfSemrateio { get; set; }
    }
}
