/*
 * One message between two users: destination and origin user codes, subject, body, date, and
 * single-char Situacao and PushNotification flags.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerMensagemModel : GerMensagemBaseModel
    {
        public int UsuarioDestino { get; set; }
        public int UsuarioOrigem { get; set; }
        public string Assunto { get; set; }
        public string Mensagem { get; set; }
        public DateTime DtaMensagem { get; set; }
        public char Situacao { get; set; }
        public char PushNotification { get; set; }
    }
}
