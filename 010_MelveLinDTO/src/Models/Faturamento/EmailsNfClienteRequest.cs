/*
 * Asks for a client's note e-mails, optionally narrowed by note type and situation.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class EmailsNfClienteRequest
    {
        public int Cliente { get; set; }
        public char? TipoNf { get; set; }
        public char? NfeSituacao { get; set; }
    }
}
