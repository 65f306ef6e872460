/*
 * Returns a client's note e-mails as one string plus a warning message.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class EmailsNfClienteModel
    {
        public string Emails { get; set; }
        public string MensagemAviso { get; set; }
    }
}
