/*
 * Wraps a print job for a terminal. The outer request holds the required KeyConta and Requisicao,
 * and the body is serialized as type, size_v, size_h, format and content.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Financeiro.Connect
{
    public class ImpressaoNFConnectRequest
    {
        [Required]
        public string KeyConta { get; set; }
        [Required]
        public ImpressaoNFConnectModel Requisicao { get; set; }
    }
    public class ImpressaoNFConnectModel
    {
        [JsonProperty(PropertyName = "type")]
        public string Tipo { get; set; }
        /// <summary>
        /// These are plain ints, so when the caller leaves them unset they are still sent, as 0.
        /// </summary>
        [JsonProperty(PropertyName = "size_v")]
        public int TamanhoV { get; set; }
        [JsonProperty(PropertyName = "size_h")]
        public int TamanhoH { get; set; }
        [JsonProperty(PropertyName = "format")]
        public string Formato { get; set; }
        [JsonProperty(PropertyName = "content")]
        public string Conteudo { get; set; }
    }


}
