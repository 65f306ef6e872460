/*
 * Holds an alert text and a success text, and either may be null.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RealizaAjusteIndividualInventarioResult
    {
        public string MensagemAlerta { get; set; }
        public string MensagemSucesso { get; set; }
    }
}
