
/*
 * Returns one nullable MensagemToast string, which is null when no message is set.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class InsereAlteraItemNotaEntradaResult
    {
        public string? MensagemToast { get; set; }

    }
}
