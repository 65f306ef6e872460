/*
 * Holds the metadata of a 423 login error, serialized to camelCase JSON by Newtonsoft. Login fills
 * in the empresa, revenda and user, the menu that resolves the error, the listener port, the
 * processing date and a freshly generated Token, so the client can open that menu without logging
 * in again.
 */
using Newtonsoft.Json;
using MelveLin.Seguranca;

namespace MelveLin.Geral
{
    public class ResponseErrorListener
    {
        [JsonProperty(PropertyName = "empresa")]
        public int Empresa { get; set; }

        [JsonProperty(PropertyName = "revenda")]
        public int Revenda { get; set; }

        [JsonProperty(PropertyName = "usuario")]
        public int Usuario { get; set; }

        [JsonProperty(PropertyName = "login")]
        public string Login { get; set; }

        [JsonProperty(PropertyName = "origemMenu")]
        public string OrigemMenu { get; set; }

        [JsonProperty(PropertyName = "menu")]
        public string Menu { get; set; }

        [JsonProperty(PropertyName = "portaListener")]
        public string PortaListener { get; set; }

        [JsonProperty(PropertyName = "dataProcessamento")]
        public DateTime DataProcessamento { get; set; }

        [JsonProperty(PropertyName = "token")]
        public Token Token { get; set; }
    }
}
