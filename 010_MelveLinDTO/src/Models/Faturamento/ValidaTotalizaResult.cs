/*
 * Returns a print decision and an alert message.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ValidaTotalizaResult
    {
        public bool ImprimirNota { get; set; }
        public string MensagemAlerta { get; set; }
    }
}
