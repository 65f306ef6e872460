/*
 * Holds the AgendaOnline connection settings as plain strings (user, password, token, client
 * secret, client id and URL), with no validation or defaults.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class AgendaOnlineModel
    {
        public string UsuaruioAgendaOnline { get; set; }
        public string SenhaAgendaOnline { get; set; }
        public string TokenAgendaOnline { get; set; }
        public string ClienteSecretAgendaOnline { get; set; }
        public string ClienteIdAgendaOnline { get; set; }
        public string UrlAgendaOnline { get; set; }
    }
}
