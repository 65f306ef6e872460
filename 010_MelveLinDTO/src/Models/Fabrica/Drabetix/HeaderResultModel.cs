/*
 * Response header: a status block under "STATUS_CODE" and a message list under "LISTA_MSG", each a
 * nested object.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class HeaderResultModel
    {
        [JsonProperty("STATUS_CODE")]
        public StatusCodeModel StatusCode { get; set; }

        [JsonProperty("LISTA_MSG")]
        public ListaMsgModel ListaMsg { get; set; }
    }
}
