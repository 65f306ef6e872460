/*
 * One "MSG" entry. The three codes are int, so a JSON null for any of them makes Newtonsoft throw,
 * and a missing key leaves 0.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class MsgModel
    {
        [JsonProperty("NUM_REGISTRO")]
        public int NumRegistro { get; set; }

        [JsonProperty("TP_RETORNO")]
        public int TpRetorno { get; set; }

        [JsonProperty("COD_MENSAGEM")]
        public int CodMensagem { get; set; }

        [JsonProperty("DEC_MENSAGEM")]
        public string DecMensagem { get; set; }
    }
}
