/*
 * Carries a success message and an alert message back to the caller.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class BtnOkInicioCdtResult
    {
        public string MensagemSucesso { get; set; }
        public string MensagemAlerta { get; set; }
    }
}
